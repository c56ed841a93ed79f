/*
 * Shows one fighter's health, energy, portrait and status effects in battle. A health or energy
 * change is either set at once or animated: the bar slides, a floating number rises and fades, and
 * the label counts step by step to the new value. Effect events from StatusEffectWidget,
 * subscribed in Start and released in OnDestroy, play, stop or pulse a per-effect animator, and
 * poison also swaps the health bar's colours. Block and hit pop-ups run as separate DOTween
 * sequences.
 */
using SystemScripts.Items;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class HeroWidget : MonoBehaviour
{
    public ScalerFactorCalc ScalerFactorCalc;

    public GameObject EnergyTextChange;
    public GameObject HealthTextChange;
    public GameObject HealthTextChange_Poisoned;
    public Text DefendedText;
    public Image DefendedIcon;

    public Text EnergyLabel;
    public Text HealthLabel;

    public TwoStateVitalBar HealthBar;
    public VitalBar EnergyBar;

    public GameObject PanelBehindHealthLabel;

    public GameObject PortraitFrame;
    public Image Portrait;

    public StatusEffectsWidget StatusEffectWidget;

    public float TEXT_CHANGE_ANIM = 1.5f;   //time it takes for text to animate upwards and for energy numbers to animate between values (should be above/equal to VitalBar.ANIM_TIME to not miss values).
    public float TEXT_FADEOUT_TIME = 0.5f;  //time for the text to fade away
    public float HIT_ANIM = 0.4f;

    public Animator EmpowerAnimator;
    public Animator ProtectionAnimator;
    public Animator OverchargeAnimator;
    public Animator CleanseAnimator;
    public Animator PoisonAnimator;
    public Animator EnergyLeakAnimator;

    /// <summary>
    /// Keys are effect names; an effect with no key gets no animation, but Poison still sets
    /// Poisoned.
    /// </summary>
    private Dictionary<string, Animator> animatorForEffect;
    /// <summary>
    /// One counting coroutine per label, kept so a newer change can stop the older count.
    /// </summary>
    private Dictionary<Text, Coroutine> labelCounts = new Dictionary<Text, Coroutine>();

    public bool Poisoned
    {
        get { return _poisoned; }
        set
        {
            // ToggleState swaps colour sets on every call, so it runs only on a real change;
            // setting the same value twice keeps the colours.
            if (value != _poisoned)
            {
                HealthBar.ToggleState();
            }
            _poisoned = value;
            PanelBehindHealthLabel.SetActive(!_poisoned);
        }
    }

    private bool _poisoned;

    void Start()
    {
        if (StatusEffectWidget != null)
        {
            StatusEffectWidget.StatusEffectAdded += AddStatusEffect;
            StatusEffectWidget.StatusEffectRemoved += RemoveStatusEffect;
            StatusEffectWidget.StatusEffectHighlighted += ActivateStatusEffect;
        }
        else
        {
            Singleton<Logger>.Instance.LogError("Status Widget is not set to Hero Widget!");
        }
           
        animatorForEffect = new Dictionary<string, Animator>
        {
            {"Protection", ProtectionAnimator},
            {"Empower", EmpowerAnimator},
            {"Overcharge", OverchargeAnimator},
            {"Cleanse", CleanseAnimator},
            {"Poison", PoisonAnimator},
            {"EnergyLeak", EnergyLeakAnimator}
        };
    }

    private void OnDestroy()
    {
        if (StatusEffectWidget != null)
        {
            StatusEffectWidget.StatusEffectAdded -= AddStatusEffect;
            StatusEffectWidget.StatusEffectRemoved -= RemoveStatusEffect;
            StatusEffectWidget.StatusEffectHighlighted -= ActivateStatusEffect;
        }
    }

    public void SetPortrait(string portrait)
    {
        // Both overloads load Resources/Portraits/<name>; the Character overload uses the enum's
        // name, and a missing file leaves a null sprite.
        Sprite sprite = Resources.Load<Sprite>("Portraits/" + portrait);
        Portrait.sprite = sprite;
    }

    public void SetPortrait(Character portrait)
    {
        Sprite sprite = Resources.Load<Sprite>("Portraits/" + portrait);
        Portrait.sprite = sprite;
    }

    public int GetHealth()
    {
        return HealthBar.Value;
    }

    public int GetEnergy()
    {
        return EnergyBar.Value;
    }

    public void SetStartingHealth(int health)
    {
        // MAX is set before the value so the width is computed against the new maximum; energy
        // keeps its bar's own MAX.
        HealthBar.MAX = health;
        SetHealth(health, false);
    }

    public void SetStartingEnergy(int energy)
    {
        SetEnergy(energy, false);
    }

    public void SetHealth(int health, bool animated = true, bool isPoison = false)
    {
        if (animated)
        {
            // isPoison only chooses which floating-text object shows the change.
            AnimateChange(HealthBar, isPoison ? HealthTextChange_Poisoned : HealthTextChange, HealthLabel, health);
        }
        else
        {
            HealthBar.Value = health;
            HealthLabel.text = health.ToString();
        }
    }

    public void SetEnergy(int energy, bool animated = true)
    {
        if (animated)
        {
            AnimateChange(EnergyBar, EnergyTextChange, EnergyLabel, energy);
        }
        else
        {
            EnergyBar.Value = energy;
            EnergyLabel.text = energy.ToString();
        }
    }

    public void AnimateDefended(int defended)
    {
        // Restoring full opacity undoes the fade left on text and icon by the last pop-up.
        ColorExt.FullOpaque(DefendedText);
        ColorExt.FullOpaque(DefendedIcon);
        DefendedText.text = defended.ToString();

        var defendedGO = DefendedText.transform.parent.gameObject;
        // Finishing the previous pop-up, without its fade and hide callbacks, lets a new block
        // pop-up restart from scale 0 instead of stacking.
        DOTween.Complete(defendedGO.GetInstanceID(), false);

        defendedGO.SetActive(true);
        defendedGO.transform.localScale = Vector3.zero;

        // With the defaults (1.5 and 0.5) the pop-up scales in over 0.375 s, holds 1.125 s, fades
        // over 0.5 s, then hides, 2 s in all. The id is the object's instance id, which the
        // Complete call above looks up.
        Sequence sequence = DOTween.Sequence().SetId(defendedGO.GetInstanceID());
        sequence
            .Append(defendedGO.transform.DOScale(1f, TEXT_CHANGE_ANIM / 4f))
            .AppendInterval(TEXT_CHANGE_ANIM * 3 / 4f)
            .AppendCallback(() =>
            {
                Color color = DefendedText.GetComponent<Text>().color;
                color.a = 0f;
                DefendedText.GetComponent<Text>().DOColor(color, TEXT_FADEOUT_TIME);

                Color colorIcon = Color.white;
                colorIcon.a = 0;
                DefendedIcon.DOColor(colorIcon, TEXT_FADEOUT_TIME);
            })
            .AppendInterval(TEXT_FADEOUT_TIME)
            .AppendCallback(() =>
            {
                defendedGO.SetActive(false);
            });
    }

    private void AnimateChange(VitalBar vitalBar, GameObject changeText, Text label, int value)
    {
        // Value is the bar's target, set at once by ChangeValueAnimated even while it still
        // animates, so a repeat of the same target is a no-op.
        int fromValue = vitalBar.Value;

        if (fromValue == value)
        {
            return;
        }

        vitalBar.ChangeValueAnimated(value);

        // Shows the difference, e.g. health 50 to 35 shows -15, 35 to 50 shows 15 with no plus
        // sign.
        AnimateText(changeText, value - fromValue);

        // The label's running count is stopped before a new one starts, so two coroutines never
        // write the label at once.
        Coroutine running;
        if (labelCounts.TryGetValue(label, out running) && running != null)
        {
            StopCoroutine(running);
        }
        labelCounts[label] = StartCoroutine(AnimateLabelTo(label, fromValue, value));
    }

    private void AnimateText(GameObject changeText, int textVal)
    {
        // Completing the earlier float ends it at once, with its OnComplete putting the text back
        // at its start, before prevPos is read here.
        DOTween.Complete(changeText.GetInstanceID());

        Vector3 prevPos = changeText.transform.position;

        changeText.SetActive(true);
        changeText.GetComponent<Text>().text = textVal.ToString();
        changeText.GetComponent<Text>().FullOpaque();

        DOTween.Complete(GetInstanceID());

        var sequence = DOTween.Sequence().SetId(changeText.GetInstanceID());
        // The rise is 60 units scaled for the screen, e.g. a scaler of 1.5 gives 90.
        var paddingTop = (int)(60 * ScalerFactorCalc.Scaler);
        // Rises over half of TEXT_CHANGE_ANIM (0.75 s by default), holds the other half, then
        // fades over TEXT_FADEOUT_TIME.
        sequence.Append(changeText.transform.DOMoveY(prevPos.y + paddingTop, (TEXT_CHANGE_ANIM / 2)));
        sequence.AppendInterval(TEXT_CHANGE_ANIM / 2);

        Color color = changeText.GetComponent<Text>().color;
        color.a = 0f;
        sequence.Append(changeText.GetComponent<Text>().DOColor(color, TEXT_FADEOUT_TIME));
        sequence.OnComplete(() =>
        {
            changeText.transform.position = prevPos;
        });

        sequence.Play();
    }

    private IEnumerator AnimateLabelTo(Text label, int fromValue, int toValue)
    {
        // VitalBar tweens start after an ANIM_TIME delay and last ANIM_TIME, so waiting that long
        // first makes the count run while the bar moves. EnergyBar's time is used for health
        // labels too.
        yield return new WaitForSeconds(EnergyBar.ANIM_TIME);

        // iterations is never 0 here, because AnimateChange returns early on equal values.
        // Example: 0.75 s over 15 steps gives 0.05 s per step.
        int iterations = Math.Abs(fromValue - toValue);
        float timePerIteration = EnergyBar.ANIM_TIME / iterations;
        bool ascending = toValue - fromValue > 0;

        // Chosen once from the current frame length: if one frame outlasts a step, several steps
        // run per frame, e.g. 0.005 s steps in a 0.016 s frame give 4 steps (the loop runs while
        // time remains).
        if (Time.deltaTime > timePerIteration)
        {
            while (true)
            {
                float frameTime = Time.deltaTime;
                while (frameTime > 0)
                {
                    frameTime -= timePerIteration;
                    if (ascending)
                    {
                        fromValue++;
                    }
                    else
                    {
                        fromValue--;
                    }
                    label.text = fromValue.ToString();

                    if (fromValue == toValue)
                    {
                        yield break;
                    }
                }

                yield return new WaitForEndOfFrame();

            }
        }
        else
        {
            // Otherwise one step per wait, each wait lasting timePerIteration.
            while (fromValue != toValue)
            {
                if (ascending)
                {
                    fromValue++;
                }
                else
                {
                    fromValue--;
                }
                label.text = fromValue.ToString();

                if (fromValue == toValue)
                {
                    break;
                }

                yield return new WaitForSeconds(timePerIteration);
            }
        }
    }

    public Tween Hit(HitSide side)
    {
        // The portrait flashes red and back to white, each half of HIT_ANIM, while the frame
        // punches 25 units toward the hit side from time 0 of the same sequence.
        Sequence flashSequence = DOTween.Sequence();
        flashSequence.Append(Portrait.DOColor(Color.red, HIT_ANIM / 2));
        flashSequence.Append(Portrait.DOColor(Color.white, HIT_ANIM / 2));

        Vector2 vector = Vector2.zero;
        switch (side)
        {
            case HitSide.Up:
                vector = new Vector2(0, 25);
                break;
            case HitSide.Down:
                vector = new Vector2(0, -25);
                break;
            case HitSide.Left:
                vector = new Vector2(-25, 0);
                break;
            case HitSide.Right:
                vector = new Vector2(25, 0);
                break;
        }
        // A side outside the four cases leaves a zero vector, so only the flash shows.
        flashSequence.Insert(0, PortraitFrame.transform.ToRect().DOPunchAnchorPos(vector, HIT_ANIM));

        return flashSequence;
    }

    public void AddStatusEffect(StatusEffect statusEffect)
    {
        var name = statusEffect.Name;
        if (name == "Poison")
        {
            // Poison changes the health bar before the animator lookup, so it applies even without
            // a matching animator.
            Poisoned = true;
        }

        if (!animatorForEffect.ContainsKey(name))
        {
            return;
        }
        var animator = animatorForEffect[name];
        animator.SetTrigger("Play");
    }

    public void RemoveStatusEffect(string statusEffectName)
    {
        if (statusEffectName == "Poison")
        {
            Poisoned = false;
        }

        if (!animatorForEffect.ContainsKey(statusEffectName))
        {
            return;
        }
        var animator = animatorForEffect[statusEffectName];
        animator.SetTrigger("Stop");
    }

    public void ActivateStatusEffect(string statusEffectName)
    {
        if (!animatorForEffect.ContainsKey(statusEffectName))
        {
            return;
        }
        var animator = animatorForEffect[statusEffectName];
        animator.SetTrigger("Activate");
    }
}
