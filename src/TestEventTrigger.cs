/*
 * Debug keyboard hook: each frame, fourteen keys (digits 1 through 0, then Z, X, C, V) are each
 * checked. A pressed key looks up the trigger action of its type, invokes it, then logs the type
 * name.
 */
using Assets.Scripts.Logic.TriggerActions;
using UnityEngine;

public class TestEventTrigger : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so holding a key fires its
        // action once. The checks are independent ifs, so several keys pressed on one frame all
        // fire, in the listed order.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            // The log line runs only after Invoke returns, so an exception thrown by the action
            // skips it.
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunSecurity).Invoke();
            Debug.Log("__RunSecurity");
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunBikersRiot).Invoke();
            Debug.Log("__RunBikersRiot");
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunSimpleGirls).Invoke();
            Debug.Log("__RunSimpleGirls");
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunBodyBilders).Invoke();
            Debug.Log("__RunBodyBilders");
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunBear).Invoke();
            Debug.Log("__RunBear");
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunBearKiller).Invoke();
            Debug.Log("__RunBearKiller");
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunGoGoGirls).Invoke();
            Debug.Log("__RunGoGoGirls");
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunRacer).Invoke();
            Debug.Log("__RunRacer");
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunSpecialAgent).Invoke();
            Debug.Log("__RunSpecialAgent");
        }
        // The 0 key comes after 9 in this list and maps to RunMerchant.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunMerchant).Invoke();
            Debug.Log("__RunMerchan");
        }
        // The letter keys continue the list after the digit row.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunKillerSoldier).Invoke();
            Debug.Log("__RunKillerSoldier");
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunPizzaMan).Invoke();
            Debug.Log("__RunPizzaMan");
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunCarnaval).Invoke();
            Debug.Log("__RunCarnaval");
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            TriggerActions.GetActionByType(TriggerActions.TrigerActionType.RunPestControl).Invoke();
            Debug.Log("__RunPestControl");
        }
    }
}
