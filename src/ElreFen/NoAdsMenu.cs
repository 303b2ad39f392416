using UnityEngine;

namespace ElreFen {
/// <summary>
/// Marks the no-ads menu, which holds the buy and restore buttons.
/// </summary>
public class NoAdsMenu : MonoBehaviour {
}
}
