/*
 * Shows the Tango attach row of the account screen. With a Tango token, it names the linked player
 * and hides the attach button; without one, it shows the button. Pressing attach subscribes to
 * Tango's shared ready event and starts the Tango login, and each server result refreshes the row
 * or closes the parent window. The object deactivates itself unless the package name contains
 * tango.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TangoAccountHandler : BaseAccountHandler
{
    [SerializeField]
    UILabel m_Desc;

    [SerializeField]
    public Transform ParentWnd;
    
    Dictionary<string, string> m_TempParams = new Dictionary<string, string>();

    /// <summary>
    /// Delegates built from the same method and target compare equal, so these new instances remove
    /// the ones added in Awake and OnClickRefuseOrTango.
    /// </summary>
    void OnDestroy()
    {
        AuthManager.RemoveTypeChangedHandler( new EventHandler(RefreshAttachButton) );

        Tango.RemoveSharedReadyHandler( new EventHandler(OnInitedFromSrv) );
    }

    void Awake()
    {
        bool tmpHasGuest = false;
        // Outside a tango package the whole object is deactivated and no handler is registered.
        if( !ServerHandler.GetPackageName().Contains( "tango" ) || tmpHasGuest )
        {
            TransformTools.SetActiveRecursively( gameObject, false );
            return;
        }

        AuthManager.AddTypeChangedHandler( new EventHandler(RefreshAttachButton) );
    }

    void Start()
    {
        UpdateAccount();
    }

    void UpdateAccount()
    {
        
        // Also reached from the static shared event, which can fire after this object has been
        // destroyed.
        if( this == null )
            return;
        // The linked state is read from the token alone.
        bool isAuthed = !string.IsNullOrEmpty( World.Instance.tango.tangoAccessToken );
        if( isAuthed )
        {
            UILabel tmpButtonLbl = m_Attach.GetComponentInChildren<UILabel>();
            if( tmpButtonLbl != null )
                tmpButtonLbl.LocaleID = 2232;
            currentState = ECurrState.refuse;
            // &value in the localized text is replaced by Tango and the player name in colour
            // markup.
            m_Desc.text = Locale.GetText( 2236 ).Replace( "&value", "Tango [feb7b5]" + World.GetCharacter().GetPlayerName() + "[-]" );
            TransformTools.SetActiveRecursively( m_Attach.gameObject, false );
        }
        else
        {
            TransformTools.SetActiveRecursively( m_Attach.gameObject, true );
            UILabel tmpButtonLbl = m_Attach.GetComponentInChildren<UILabel>();
            if( tmpButtonLbl != null )
                tmpButtonLbl.LocaleID = 2231;
            currentState = ECurrState.attach;
            m_Desc.text = Locale.GetText( 2221 );
        }
        RefreshAttachButton( null, null );
    }

	void OnClickRefuseOrTango()
    {
        if( currentState == ECurrState.attach )
        {
            // Removing and then adding keeps a single subscription however often attach is
            // pressed.
            Tango.RemoveSharedReadyHandler( new EventHandler(OnInitedFromSrv) );
            Tango.AddSharedReadyHandler( new EventHandler(OnInitedFromSrv) );
            LoginHandler.StartTango();
        }
    }

    void OnInitedFromSrv(object sender, System.EventArgs e)
    {
        if(World.UseDebugLog)
            Debug.Log("--------------------------OnInitedFromSrv");
        // When ForceAttach is set, the whole parent window closes instead of refreshing, and the
        // flag is cleared.
        if( LoginHandler.ForceAttach )
        {
            LoginHandler.ForceAttach = false;
            Destroy( ParentWnd.gameObject );
            return;
        }
        UpdateAccount();
        
    }

    void OnUpdate(object sender, System.EventArgs e )
    {
        UpdateAccount();
    }

    /// <summary>
    /// Always releases the SET_AUTH lock. A ServerResponse sender shows an error notice. A null
    /// sender means success: the Tango session ends and the row goes back to attach.
    /// </summary>
    void OnAuthResponce( object sender, System.EventArgs e )
    {
        World.RemoveLock( "SET_AUTH" );
        if( sender != null )
        {
            if( sender is ServerResponse )
            {
                ServerResponse errorInfo = ( ServerResponse )sender;
                DialogManager.ShowDialogWindowNGUI( 266 );
            }
        }
        else
        {
            Tango.UninitSession();
            DialogManager.ShowDialogWindowNGUI( 269 );
            currentState = ECurrState.attach;
            UpdateAccount();
        }
    }
}
