/*
 * Base for pop-up panels that subclasses open and close through Show and Hide. Show activates the
 * object and, when tweening is on and a backing image is set, slides the panel up from a local Y
 * of -1136 to 0 while the backing image fades back in to its stored alpha. Hide clears GameMain's
 * current sub-panel, plays a click and slides the panel down before deactivating it.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using dorteria;

public class CPanel : MonoBehaviour
{
    public enum SubPanelMenu
    {
        None = -1,
        Manager = 0,
        AppResume,
        PrimeTime,
        Shop,//상점 상품 구매창
        Setting,
        StageMap,
        AskRestart,
        Max
    }

    public Image ImageFullBack;
    private Color backColor;
    public bool ShowOpenCloseTween = true;

    protected virtual void Start()
    {
    }

    #region Common Function

    public virtual void Show()
    {
        // A show request is ignored while any tween runs on this transform, so a panel in
        // mid-slide is not restarted.
        if (DG.Tweening.DOTween.IsTweening(transform))
            return;

        gameObject.SetActive(true);
        if (ShowOpenCloseTween && ImageFullBack)
        {
            // The backing image's alpha is read each time, then set to zero and faded back to that
            // alpha over 0.28 s after a 0.5 s delay.
            backColor = ImageFullBack.color;
            var color = backColor;
            color.a = 0;
            ImageFullBack.color = color;
            ImageFullBack.DOFade(backColor.a, 0.28f).SetDelay(0.5f);

            transform.SetLocalPositionY(0);
            // From() makes -1136 the start value, so the panel rises from below to Y 0.
            transform.DOLocalMoveY(-1136, 0.45f).SetEase(Ease.OutCubic).From();
        }
    }

    public virtual void Hide()
    {
        AudioController.Play("sfx_click");
        MonoSingleton<GameMain>.Instance.CurrentSubPanel = CPanel.SubPanelMenu.None;
        if (ShowOpenCloseTween)
        {
            if (DG.Tweening.DOTween.IsTweening(this.gameObject))
                return;

            transform.SetLocalPositionY(0);
            // Deactivation waits for the slide to finish, so the panel stays visible while it
            // moves out.
            transform.DOLocalMoveY(-1136, 0.45f).SetEase(Ease.OutQuart).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    #endregion
}
