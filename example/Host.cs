/*
 * Turns typed lines into actions on the game. Setup lines change the world and return at once.
 * Every other line builds the scene on first use, acts on it and reports the screen. Time moves
 * only in FrameTime steps, and after each step the clip events that have come due fire. Scene
 * wires each Animator's state start to OnClipStarted, which schedules those events in m_pending.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ElreFen;
using Facebook;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The host's part: builds the scene (again when the game loads it), runs frames, fires the
	/// animation clips' events, and turns typed lines into taps, presses and trigger events. After
	/// each line it tells what the screen shows.
	/// </summary>
	public class Host
	{
		public const float FrameTime = 1f / 30f;

		public Scene scene;

		private bool m_virtualization;
		/// <summary>
		/// Clip events copied from the scene's templates, with at as an absolute Time.time.
		/// </summary>
		private List<Scene.ClipEvent> m_pending = new List<Scene.ClipEvent>();

		/// <summary>
		/// Pending events of the old scene's animators are dropped; Launch also hands this method
		/// to the engine as buildScene.
		/// </summary>
		private void Build()
		{
			m_pending.Clear();
			Engine.BeginScene();
			scene = new Scene(this, m_virtualization);
			Engine.EndScene();
		}

		/// <summary>
		/// Builds the scene and runs its first frame, once.
		/// </summary>
		public void Launch()
		{
			if (scene != null) return;
			Engine.buildScene = Build;
			Build();
			Frame();
		}

		/// <summary>
		/// Only layer 0 schedules. Any new state start first drops this animator's unfired events.
		/// Then each template for the state is copied with at made absolute: the logo's 1 s event
		/// on a state started at 2.5 s is due at 3.5 s.
		/// </summary>
		public void OnClipStarted(Animator animator, string state, int layer)
		{
			if (layer != 0) return;
			m_pending.RemoveAll(e => e.animator == animator);
			foreach (Scene.ClipEvent e in scene.clipEvents.Where(e => e.animator == animator && e.state == state))
			{
				m_pending.Add(new Scene.ClipEvent { animator = animator, at = Time.time + e.at, fire = e.fire });
			}
		}

		private void Frame()
		{
			Engine.Frame(FrameTime);
			// The array copy lets fire change m_pending, as OnClipStarted does, without breaking
			// the loop.
			foreach (Scene.ClipEvent e in m_pending.Where(e => e.at <= Time.time).ToArray())
			{
				m_pending.Remove(e);
				// A due event leaves the list even when it is not fired: a missing, inactive or
				// disabled animator loses it.
				if (e.animator && e.animator.isActiveAndEnabled) e.fire();
			}
		}

		/// <summary>
		/// The half-frame margin counts frames to the nearest whole. Wait 0.1 runs frames at t = 0,
		/// 0.033 and 0.067, then stops because 0.1 exceeds 0.083. Zero or negative seconds run
		/// none.
		/// </summary>
		public void Wait(float seconds)
		{
			for (float t = 0f; t < seconds - FrameTime / 2f; t += FrameTime)
			{
				Frame();
			}
		}

		/// <summary>
		/// Takes one typed line and returns what the screen shows after it.
		/// </summary>
		public string Line(string line)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			// These setup lines need no scene and return without launching or reporting, so they
			// can come before launch.
			switch (words[0])
			{
				case "virtual":
					m_virtualization = true;
					if (LeaderboardLoader.Instance != null) LeaderboardLoader.Instance.virtualization = true;
					return "the loader makes up the friends' board\n";
				case "player":
					Social.AddPlayer(Scene.LeaderboardID, words[1], words[2], long.Parse(words[3]));
					return words[2] + " has " + words[3] + " on the game service's board\n";
				case "refuse":
					Social.localUser.refuses = true;
					return "the game service refuses sign-in\n";
				case "facebook":
					FacebookSession.SignIn(words[1], words[2], words.Skip(3).ToArray());
					return words[2] + " is signed in to Facebook\n";
				case "result":
					// Anything but ok makes a failed result from the rest of the line, trimmed:
					// 'result 5 timeout' passes '5 timeout'.
					ISN_Result result = words[1] == "ok" ? new ISN_Result(true) : new ISN_Result(line.Substring(line.IndexOf(words[0]) + words[0].Length).Trim());
					return result.IsSucceeded ? "result: succeeded\n" : "result: failed, error " + result.Error.Code + ": " + result.Error.Description + "\n";
				case "pref":
					int number;
					// The value is stored as an int when it parses as one, else as a string.
					if (int.TryParse(words[2], out number)) PlayerPrefs.SetInt(words[1], number);
					else PlayerPrefs.SetString(words[1], words[2]);
					return "the device holds " + words[1] + " = " + words[2] + "\n";
			}

			Launch();
			switch (words[0])
			{
				case "launch":
					break;
				case "wait":
					Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "tap":
					return Press("screen", null);
				case "press":
					return Press(words[1], null);
				case "down":
					return Press(words[1], "OnPointerDown");
				case "up":
					return Press(words[1], "OnPointerUp");
				case "enter":
				case "exit":
					// The key is a Scene trigger name without 'Trigger': left, right or death. An
					// unknown name throws.
					scene.roll.gameObject.SendMessage(words[0] == "enter" ? "OnTriggerEnter2D" : "OnTriggerExit2D", scene.triggers[words[1]]);
					Frame();
					break;
				case "break":
					(words[1] == "left" ? scene.leftBra : scene.rightBra).gameObject.SendMessage("OnJointBreak2D");
					break;
				default:
					return "lines: launch, wait S, tap, press|down|up NAME, enter|exit left|right|death, break left|right, result ok|CODE|DESCRIPTION, virtual, player ID NAME SCORE, refuse, facebook ID NAME PERMISSION..., pref KEY VALUE\n";
			}
			return Screen();
		}

		/// <summary>
		/// Calls the handler wired to that object, or the message given; an object not shown can't be
		/// pressed.
		/// </summary>
		private string Press(string name, string message)
		{
			KeyValuePair<GameObject, Action> button;
			if (!scene.buttons.TryGetValue(name, out button)) return "no " + name + " here: " + string.Join(", ", scene.buttons.Keys) + "\n";
			// Zero x scale counts as hidden, because a button's Hide shrinks it to zero while it
			// stays active.
			if (!button.Key.activeInHierarchy || button.Key.transform.localScale.x == 0f) return name + " is not shown\n";
			if (message == null) button.Value();
			else button.Key.SendMessage(message);
			Frame();
			return Screen();
		}

		/// <summary>
		/// The menu state and time, the texts and pictures shown, and the sounds and effects played
		/// since the last line.
		/// </summary>
		public string Screen()
		{
			MenuManager menu = scene.menu;
			StringBuilder screen = new StringBuilder();
			screen.Append("[" + menu.state + "] " + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + "s");
			if (Time.timeScale != 1f) screen.Append(", time x" + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture));
			if (AudioListener.pause) screen.Append(", sound paused");
			screen.Append(", camera " + menu.mainCamera.transform.position);
			screen.Append(", roll at " + scene.roll.transform.position + " turned " + scene.roll.GetComponent<Rigidbody2D>().rotation.ToString("0", CultureInfo.InvariantCulture));
			screen.Append(", music " + menu.mainLoop.clip.name);
			if (menu.mainLoopMixer.weights != null) screen.Append(" mix " + string.Join("/", menu.mainLoopMixer.weights));
			screen.Append("\n  shows:");
			foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy && o.transform.localScale.x != 0f))
			{
				TextMesh mesh = go.GetComponent<TextMesh>();
				Text text = go.GetComponent<Text>();
				Animator animator = go.GetComponent<Animator>();
				string shown = mesh != null ? mesh.text : text != null ? text.text : null;
				if (!string.IsNullOrEmpty(shown)) screen.Append(" " + go.name + " \"" + shown + "\"");
				else if (scene.pictures.Contains(go)) screen.Append(" " + go.name);
				else continue;
				if (go.transform.localScale.x != 1f) screen.Append(" x" + go.transform.localScale.x.ToString("0.##", CultureInfo.InvariantCulture));
				if (animator != null && animator.states[1] != null && animator.weights[1] > 0f) screen.Append(" (" + animator.states[1] + ")");
				screen.Append(";");
			}
			if (Engine.played.Count > 0) screen.Append("\n  played: " + string.Join(", ", Engine.played));
			// Cleared on each report, so played holds only the sounds since the last one; lines
			// that return early keep theirs for the next.
			Engine.played.Clear();
			return screen.Append("\n").ToString();
		}
	}
}
