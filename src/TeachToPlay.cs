/*
 * Couples a drag hand pointer to this object's TipScript: the pointer appears once the tip has
 * finished showing and goes away when it hides. While the player drags an item frame the tip fades
 * out; on drag end it hides if the item was played and fades back in otherwise.
 */
using UnityEngine;

public class TeachToPlay : MonoBehaviour
{
	public BattleBuildWidget BuildWidget;
	public ContextualHandTip HandTip;

	void Awake()
	{
		var tipScript = GetComponent<TipScript>();

		tipScript.Shown += OnTipShown;
		tipScript.Hid += OnTipHid;
	}

	void Start()
	{
		BuildWidget.ItemFrameDragBegin += OnItemFrameDragBegin;
		BuildWidget.ItemFrameDragEnd += OnItemFrameDragEnd;
	}

	/// <summary>
	/// Removes the handlers at destroy: a hidden tip still needs Hid, and Awake and Start do not
	/// run again.
	/// </summary>
	void OnDestroy()
	{
		var tipScript = GetComponent<TipScript>();

		tipScript.Shown -= OnTipShown;
		tipScript.Hid -= OnTipHid;

		BuildWidget.ItemFrameDragBegin -= OnItemFrameDragBegin;
		BuildWidget.ItemFrameDragEnd -= OnItemFrameDragEnd;
	}

	private void OnTipShown( TipScript tip )
	{
		HandTip.ShowDragTip();
	}

	private void OnTipHid( TipScript tip )
	{
		HandTip.HideTip();
	}

	private void OnItemFrameDragBegin()
	{
		GetComponent<TipScript>().FadeOut();
	}

	/// <summary>
	/// Hide ends with Hid, which also clears the hand pointer; FadeIn leaves the tip and pointer in
	/// place.
	/// </summary>
	private void OnItemFrameDragEnd( bool hasPlayed )
	{
		if( hasPlayed )
			GetComponent<TipScript>().Hide();
		else
			GetComponent<TipScript>().FadeIn();
	}
}
