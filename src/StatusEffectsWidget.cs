using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SystemScripts.Items;
using UnityEngine;

/// <summary>
/// One hero's status effects, shown as a row of StatusEffectSprite icons under this transform.
/// Durations tick down at the end of each round and an effect is removed when its time is up.
/// </summary>
public class StatusEffectsWidget : MonoBehaviour
{
	public StatusEffectSprite StatusEffectSpritePrefab;
	public RoundResolver RoundResolver;
	/// <summary>
	/// Shows the details of every effect when an icon is tapped.
	/// </summary>
	public BattlePopupHolder PopupHolder;

	public float ANIM_TIME = 0.3f;
	/// <summary>
	/// CommandAnimator lands a highlighted command's damage or cost 0.5 s into the highlight.
	/// </summary>
	public float HIGHLIGHT_TIME = 1f;

	public event Action<StatusEffect> StatusEffectAdded;
	public event Action<string> StatusEffectRemoved;
	public event Action<string> StatusEffectHighlighted;

	private readonly List<StatusEffectSprite> sprites = new List<StatusEffectSprite>();

	void Start()
	{
		RoundResolver.OnRoundResolvedAnims += OnRoundEnded;
	}

	void OnDestroy()
	{
		RoundResolver.OnRoundResolvedAnims -= OnRoundEnded;
	}

	/// <summary>
	/// An effect already shown is replaced: it is removed first, so listeners undo its old values
	/// before applying the new ones.
	/// </summary>
	public IEnumerator AddStatusEffect(StatusEffect statusEffect)
	{
		var sprite = Find(statusEffect.Name);
		if (sprite != null)
		{
			RaiseRemoved(statusEffect.Name);
		}
		else
		{
			sprite = Instantiate(StatusEffectSpritePrefab);
			sprite.transform.SetParent(transform);
			sprite.transform.localScale = Vector3.zero;
			sprite.Clicked += ShowDetails;
			sprites.Add(sprite);
		}

		sprite.InitData(statusEffect);
		if (StatusEffectAdded != null)
		{
			StatusEffectAdded(statusEffect);
		}

		yield return sprite.transform.DOScale(1f, ANIM_TIME).WaitForCompletion();
	}

	public IEnumerator RemoveAllStatusEffects()
	{
		Tween last = null;
		foreach (var sprite in sprites.ToArray())
		{
			last = Remove(sprite);
		}
		if (last != null)
		{
			yield return last.WaitForCompletion();
		}
	}

	/// <summary>
	/// Always gives a Sequence, so callers may insert into it; it is empty when the hero does not
	/// have the effect.
	/// </summary>
	public Tween HighlightStatusEffect(string statusEffectName)
	{
		Sequence sequence = DOTween.Sequence();
		var sprite = Find(statusEffectName);
		if (sprite != null)
		{
			if (StatusEffectHighlighted != null)
			{
				StatusEffectHighlighted(statusEffectName);
			}
			sequence.Append(sprite.transform.DOScale(1.5f, HIGHLIGHT_TIME / 2));
			sequence.Append(sprite.transform.DOScale(1f, HIGHLIGHT_TIME / 2));
		}
		return sequence;
	}

	/// <summary>
	/// Tick skips the round an effect was added in, so an effect of duration 3 lasts the next
	/// three rounds.
	/// </summary>
	private void OnRoundEnded(IItemData oppItem, bool gameEnded)
	{
		foreach (var sprite in sprites.ToArray())
		{
			if (sprite.Tick())
			{
				Remove(sprite);
			}
		}
	}

	/// <summary>
	/// The effect is dropped at once; its icon shrinks and is destroyed when the returned tween
	/// ends.
	/// </summary>
	private Tween Remove(StatusEffectSprite sprite)
	{
		sprites.Remove(sprite);
		sprite.Clicked -= ShowDetails;
		RaiseRemoved(sprite.SpriteEffectName);
		return sprite.transform.DOScale(0f, ANIM_TIME).OnComplete(() => Destroy(sprite.gameObject));
	}

	private StatusEffectSprite Find(string statusEffectName)
	{
		return sprites.Find(sprite => sprite.SpriteEffectName == statusEffectName);
	}

	private void RaiseRemoved(string statusEffectName)
	{
		if (StatusEffectRemoved != null)
		{
			StatusEffectRemoved(statusEffectName);
		}
	}

	private void ShowDetails()
	{
		if (PopupHolder != null)
		{
			PopupHolder.ShowStatusEffectInfo(new List<StatusEffectSprite>(sprites));
		}
	}
}
