/*
 * Computes at start how much wider the screen is than the CanvasScaler's reference width, e.g.
 * 1920 pixels against 1280 gives 1.5, and logs it.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScalerFactorCalc : MonoBehaviour {
	private CanvasScaler canvasScaler;
	public double Scaler { get; private set; }
	// Use this for initialization
	void Start () 
	{
		canvasScaler = this.GetComponent<CanvasScaler>();
		Scaler = Screen.width / canvasScaler.referenceResolution.x;
		Singleton<Logger>.Instance.Log("Scaler: " + Scaler);
	}
}
