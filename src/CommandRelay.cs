/*
 * Forwards animation events to a CommandAnimator. Each public method calls the CommandAnimator
 * method of the same name, so events raised on this object's animation reach the battle logic.
 */
using UnityEngine;

public class CommandRelay : MonoBehaviour {

    /// <summary>
    /// Must be assigned before any event fires, since every method calls through this reference.
    /// </summary>
    public CommandAnimator CommandAnimator;

    public void PlayDamageCommandOnOpp() {
        CommandAnimator.PlayDamageCommandOnOpp();
    }

    public void PlayDamageCommandOnOwn() {
        CommandAnimator.PlayDamageCommandOnOwn();
    }

    public void PlayRechargeCommandOnOpp() {
        CommandAnimator.PlayRechargeCommandOnOpp();
    }

    public void PlayRechargeCommandOnOwn() {
        CommandAnimator.PlayRechargeCommandOnOwn();
    }

    public void HitOpp() {
        CommandAnimator.HitOpp();
    }

    public void HitOwn() {
        CommandAnimator.HitOwn();
    }

    public void AppearOpp() {
        CommandAnimator.AppearOpp();
    }

    public void AppearOwn() {
        CommandAnimator.AppearOwn();
    }

    public void PortraitHitHeadOpp() {
        CommandAnimator.PortraitHitHeadOpp();
    }

    public void PortraitHitLeftOpp() {
        CommandAnimator.PortraitHitLeftOpp();
    }

    public void PortraitHitRightOpp() {
        CommandAnimator.PortraitHitRightOpp();
    }

    public void PortraitHitHeadOwn() {
        CommandAnimator.PortraitHitHeadOwn();
    }

    public void PortraitHitLeftOwn() {
        CommandAnimator.PortraitHitLeftOwn();
    }

    public void PortraitHitRightOwn() {
        CommandAnimator.PortraitHitRightOwn();
    }

}
