using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Provee un comportamiento base para los popups
/// </summary>
public class PopupBase : MonoBehaviour
{
    /// <summary>
    /// Diferencia entre el alto de ventana y el alto del mensaje
    /// </summary>
    private const float WINDOW_TO_TEXT_HEIGHT_DIFF = 160;
    /// <summary>
    /// Alto mínimo para una ventana
    /// </summary>
    private const float MIN_WINDOW_HEIGHT = 300;

    /// <summary>
    /// Texto del titulo
    /// </summary>
    public Text Title;
    /// <summary>
    /// Texto del mensaje
    /// </summary>
    public Text Message;

    /// <summary>
    /// Tween que oculta el popup
    /// </summary>
    protected Tween hiding;

    protected void SetTitle( string title )
    {
        Title.text = title;
    }

    protected void SetMessage( string msg )
    {
        Message.text = msg;
        var windowHeight = Message.preferredHeight + WINDOW_TO_TEXT_HEIGHT_DIFF;
        // Text whose height is under 140 leaves the window at its current height rather than
        // raising it to 300; e.g. preferredHeight 200 gives a 360 window.
        if ( windowHeight < MIN_WINDOW_HEIGHT )
            return;
        transform.ToRect().SetHeight( windowHeight );
    }

    /// <summary>
    /// Muestra el popup
    /// </summary>
    /// <returns>Tween que representa la animación</returns>
    protected Tween Show()
    {
        gameObject.SetActive( true );
        return transform.xDOShow( 0.25f );
    }

    /// <summary>
    /// Oculta el popup y ejecuta un código cuando la animación ha terminado
    /// </summary>
    /// <param name="onHid">Acción que se ejecuta cuando el popup ya se ha ocultado</param>
    public void Hide( TweenCallback onHid = null )
    {
        hiding = transform.xDOHide( 0.25f ).OnComplete( () => {
            // Cleared before the callback, so onHid already sees no pending hide.
            hiding = null;
            if ( onHid != null )
                onHid();
            // This removes the parent object, not just the popup, and only after onHid has run.
            Destroy( transform.parent.gameObject );
        } );
    }
}
