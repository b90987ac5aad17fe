/*
 * On Start, creates a Thread bound to an empty method and stores it in a static field; the other
 * callbacks are empty.
 */
using System.Threading;
using UnityEngine;

public class TEstThread : MonoBehaviour
{
    public static Thread T;

    private void IRCProcedure()
    {
    }

    private void Start()
    {
        T = new Thread(IRCProcedure);
    }

    private void OnDestroy()
    {
    }

    private void OnDisable()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
