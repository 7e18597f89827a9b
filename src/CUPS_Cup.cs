using UnityEngine;

/// <summary>
/// On each cup of GameCups; hasCoin marks the cup the coin is under.
/// </summary>
public class CUPS_Cup : MonoBehaviour
{
	public bool hasCoin;
}
