/*
 * Keeps a static registry of SimpleButton wrappers around scene objects. Once Init has hooked
 * EnterFrame into FrameCreator's fixed updates, it turns the first touch and the Escape key into
 * button and escape callbacks. A touch that begins queues DownListener on each button whose
 * background is the object under the mouse ray. A touch that ends queues ClickListener on matching
 * buttons and UpListener on all the others. Button callbacks run only after the scan of the list
 * is complete, while Escape goes straight to the newest pushed escape listener, or to the default
 * one when the stack is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.FrameManager;
using UnityEngine;
using Component = UnityEngine.Component;

namespace App.Core.ButtonsManager
{
  public class Buttons
  {
    private static List<SimpleButton> _list = new List<SimpleButton>( );

    /// <summary>
    /// Returns null for a null clip. The new button is built before Remove runs, so only older
    /// buttons for the same clip are destructed and dropped, leaving each clip with at most one
    /// registered button.
    /// </summary>
    public static SimpleButton Add( GameObject clip, Action<object> response, object data = null )
    {
      if( clip == null )
        return null;

      var button = new SimpleButton( clip, response, data );
      Remove( clip );
      _list.Add( button );
      return button;
    }

    public static void Remove( GameObject clip )
    {
      // Matching goes through SimpleButton.Equals with the GameObject, and the matches are copied
      // with ToList so that _list can be changed inside the loop.
      var list = _list.Where( button => button.Equals( clip ) ).ToList();
      foreach( var simpleButton in list )
      {
        simpleButton.Destruct( );
        _list.Remove( simpleButton );
      }
      list.Clear( );
    }

    /// <summary>
    /// Destruct runs even when the button is not in _list.
    /// </summary>
    public static void Remove( SimpleButton button )
    {
      if( button == null )
        return;
      button.Destruct( );
      _list.Remove( button );
    }

    public static void SetEnable( GameObject clip, bool value )
    {
      var listButtons = _list.Where( button => button.Equals( clip ) ).ToList( );
      foreach( var simpleButton in listButtons )
        simpleButton.SetEnable( value );
    }

    public static void SetVisible( GameObject clip, bool value )
    {
      var listButtons = _list.Where( button => button.Equals( clip ) ).ToList( );
      foreach( var simpleButton in listButtons )
        simpleButton.SetVisible( value );
    }

    public static void Init()
    {
      FrameCreator.AddFixed( EnterFrame );
    }

    private static void EnterFrame()
    {
      var funcList = new List<Action>( );

      if (Input.GetKeyDown(KeyCode.Return))
      {
        Debug.Log(1);
      }
      if( Input.GetKeyDown( KeyCode.Escape ) )
      {
        Action escapePressMethod = null;
        if (_stackEscape.Count > 0)
        {
          escapePressMethod = _stackEscape.Peek();
        }
        else
        {
          escapePressMethod = _escapeListener;
        }


        if (escapePressMethod != null) escapePressMethod();
      }
      if( Input.touchCount > 0 )
      {
        if( Input.GetTouch( 0 ).phase == TouchPhase.Began )
        {
          var mouseObject = GetMouseOnSprite( );
          // Both branches use the mouse position rather than the touch position to find the object
          // under the pointer.
          var listButton = _list.Where( button => button.EqualsBg( mouseObject ) );
          foreach( var baseButton in listButton )
            funcList.Add( baseButton.DownListener );
        }
        else if( Input.GetTouch( 0 ).phase == TouchPhase.Ended )
        {
          var mouseObject = GetMouseOnSprite( );
          foreach( var baseButton in _list )
          {
            if( baseButton.EqualsBg( mouseObject ) )
            {
              funcList.Add( baseButton.ClickListener );
            }
            else
            {
              funcList.Add( baseButton.UpListener );
            }
          }
        }
      }

      // Deferred calls let a listener add or remove buttons without disturbing the list that was
      // being walked above.
      funcList.ForEach(act => act());

      funcList.Clear( );
      funcList = null;
    }

    /// <summary>
    /// Casts a ray from the main camera through the mouse position for up to 1000 units and returns
    /// the hit collider's object, or null when nothing is hit.
    /// </summary>
    private static GameObject GetMouseOnSprite()
    {
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hitInfo;
      if (Physics.Raycast(ray, out hitInfo, 1e3f))
      {
        return hitInfo.collider.gameObject;
      }
      return null;
    }
    private static Action _escapeListener = null;
    private static Stack<Action> _stackEscape = new Stack<Action>();

    public static void AddDefaultEscapeListener(Action act)
    {
      _escapeListener = act;
    }

    public static void AddEscapeListener(Action act)
    {
      _stackEscape.Push(act);
    }

    /// <summary>
    /// Rebuilds the stack without each entry equal to act. Enumerating a Stack yields the top
    /// first, so Reverse walks from the bottom up, and pushing in that order keeps the remaining
    /// listeners in their original order.
    /// </summary>
    public static void RemoveEscapeListener(Action act)
    {

      var stackTemp = new Stack<Action>();
      foreach (var action in _stackEscape.Reverse())
      {
        if (action != act)
        {
          stackTemp.Push(action);
        }
      }
      
      _stackEscape = stackTemp;
    }
  }
}
