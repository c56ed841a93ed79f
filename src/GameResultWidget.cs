/*
 * Keeps active the one status message whose index equals the GameResult value; setting an
 * unchanged value does nothing.
 */
using UnityEngine;

public class GameResultWidget : MonoBehaviour {

	public RectTransform[] StatusMessages;

	private GameResult gameResult;
	public GameResult GameResult
	{
		get { return gameResult; }
		set
		{
			if(gameResult != value)
			{
				StatusMessages[(int)gameResult].gameObject.SetActive(false);
				gameResult = value;
				StatusMessages[(int)gameResult].gameObject.SetActive(true);
			}
		}
	}
}
