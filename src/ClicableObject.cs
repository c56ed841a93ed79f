/*
 * Raises Clicked when a pointer is released on this object; OnPointerDown is empty, so a press
 * alone does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClicableObject : MonoBehaviour, IPointerUpHandler, IPointerDownHandler{

    public event Action Clicked;
    

	public void OnPointerUp(PointerEventData eventData)
	{
        //Clicked due to onrelease
		if (Clicked != null)
            Clicked.Invoke();
	}


    public void OnPointerDown(PointerEventData eventData)
    {
        
    }


}
