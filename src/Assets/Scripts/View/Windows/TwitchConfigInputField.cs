/*
 * Receives values from the Twitch settings widgets through public handlers and keeps them in
 * static fields, so every instance and TwitchConfigPopUp share one copy. TwitchConfigPopUp fills
 * these fields from the saved options each time it opens. The static Save copies them into
 * GameOptionsController and writes the options.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Core;
using Assets.Scripts.View.Screens;
using Assets.Scripts.Controllers.Game;
using Assets.Scripts.Core.Localization;
using Pathfinding.Serialization.JsonFx;
using App.View.Screens;
using static App.View.Gui;


namespace Assets.Scripts.View.Windows
{
public class TwitchConfigInputField : MonoBehaviour {

    public static bool TwitchEnable;
    public static string TwitchOAuth;
    public static string TwitchNickname;
    public static string TwitchChanel;
    public static bool TwitchChatEnable;

    public void OnStart() 
	{
	}
	
	public void UpdateInputOauth (string value) 
	{
        TwitchOAuth = value;
    }
    public void UpdateInputNickname(string value)
    {
        TwitchNickname = value;
        // The channel is set to the nickname; Save does not store the channel.
        TwitchChanel = value;
    }
    public void UpdateEnableTwitch(bool value)
    {
        TwitchEnable = value;
    }
    
    public void UpdateEnableTwitchChat(bool value)
    {
        TwitchChatEnable = value;
    }
    /// <summary>
    /// Static, so it can be called without an instance; it saves whatever the fields hold,
    /// including values never loaded.
    /// </summary>
    public static void Save()
    {
        GameOptionsController.Instance.SetTwitchEnable(TwitchEnable);
        GameOptionsController.Instance.SetTwitchChatEnable(TwitchChatEnable);
        GameOptionsController.Instance.TwitchOauth = TwitchOAuth;
        GameOptionsController.Instance.TwitchNickName = TwitchNickname;

        GameOptionsController.Instance.SaveGameOptions();        
    }
    public void OpenGetOauthURL()
    {
        // Opens the external page in the system's default browser.
        UnityEngine.Application.OpenURL("http://twitchapps.com/tmi/");
    }
    
    

}
}
