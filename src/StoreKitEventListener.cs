/*
 * Holds references to the shop and result panels, with no behaviour.
 */
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour
{
	public GUIShop guiShop;
	public GUIResult guiResult;
}
