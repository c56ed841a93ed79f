/*
 * Sets the main menu swiper's DisabledUpdates flag when a drag on this element begins and clears
 * it when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuScrollDisabler : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	public SwipeGesture MainMenuSwiper;

	public void OnBeginDrag(PointerEventData eventData) {
		MainMenuSwiper.DisabledUpdates = true;
	}

	public void OnEndDrag(PointerEventData eventData) {
		MainMenuSwiper.DisabledUpdates = false;
	}
}
