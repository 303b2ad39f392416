/*
 * Carries a success flag plus an optional error; results start as succeeded, and any error
 * constructor or SetError call marks them failed.
 */
using UnityEngine;

public class ISN_Result  {
	protected ISN_Error _Error;
	protected bool _IsSucceeded = true;

	/// <summary>
	/// Error stays null here, even when the flag is false.
	/// </summary>
	public ISN_Result(bool IsResultSucceeded) {		
		_IsSucceeded = IsResultSucceeded;
	}

	public ISN_Result(ISN_Error e) {		
		SetError(e);
	}
	
	public ISN_Result(string errorData) {		
		ISN_Error error = new ISN_Error(errorData);	
		SetError(error);
	}


	//--------------------------------------
	// GET / SET
	//--------------------------------------
	
	
	public bool IsSucceeded {
		get {
			return _IsSucceeded;
		}
	}
	
	public bool IsFailed {
		get {
			return !_IsSucceeded;
		}
	}
	
	public ISN_Error Error {
		get {
			return _Error;
		}
	}

	/// <summary>
	/// Marks the result failed even when e is null.
	/// </summary>
	public void SetError(ISN_Error e) {		
		_Error = e;	
		_IsSucceeded = false;
	}
	

}
