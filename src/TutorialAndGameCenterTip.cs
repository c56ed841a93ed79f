/*
 * Shows two tap tooltips with hand pointers. Tapping the tutorial tooltip records it as shown in
 * TipsService and closes it; tapping the springboard tooltip closes it and opens the tutorial
 * tooltip if that is not yet recorded. Each tap handler unsubscribes itself, pairing with its Show
 * method's subscription.
 */
using UnityEngine;

public class TutorialAndGameCenterTip : MonoBehaviour
{
    public ClicableObject TutorialTip;
    public ContextualHandTip TutorilaPointer;

    public ClicableObject SpringboardTip;
    public ContextualHandTip SpringboardPointer;

    public void ShowTutorialTooltip()
    {
        TutorialTip.gameObject.SetActive( true );
        TutorialTip.Clicked += OnTutorialTipTapped;
        TutorilaPointer.ShowTapTip();
    }

    public void ShowSpringboardTooltip()
    {
        SpringboardTip.gameObject.SetActive(true);
        SpringboardTip.Clicked += OnSpringboardTipTapped;
        SpringboardPointer.ShowTapTip();
    }

    private void OnTutorialTipTapped()
    {
        TipsService.Instance.Tutorial_Shown();

        TutorialTip.Clicked -= OnTutorialTipTapped;
        TutorialTip.gameObject.SetActive( false );
    }

    private void OnSpringboardTipTapped()
    {
        SpringboardTip.Clicked -= OnSpringboardTipTapped;
        SpringboardTip.gameObject.SetActive( false );

        if( TipsService.Instance.Tutorial_ShouldShow() )
            ShowTutorialTooltip();
    }
}
