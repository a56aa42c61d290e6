/*
 * Switches on thirteen inspector-assigned busy indicators on a fixed schedule, then switches them
 * off one at a time. Start launches one coroutine that calls turnOn and then turnOff on each
 * indicator exactly once, with timed waits between steps.
 */
using UnityEngine;
using System.Collections;
using NR_Busy;

public class Example : MonoBehaviour
{
    /// <summary>
    /// Every one of these must be assigned in the inspector. A missing one throws when the
    /// coroutine reaches it, and the remaining steps never run.
    /// </summary>
    public busyController theBusyIndicator1;
    public busyController theBusyIndicator2;
    public busyController theBusyIndicator3;
    public busyController theBusyIndicator4;
    public busyController theBusyIndicator5;
    public busyController theBusyIndicator6;
    public busyController theBusyIndicator7;
    public busyController theBusyIndicator8;
    public busyController theBusyIndicator9;
    public busyController theBusyIndicator10;
    public busyController theBusyIndicator11;
    public busyController theBusyIndicator12;
    public busyController theBusyIndicator13;

	// Use this for initialization
	void Start ()
    {
        StartCoroutine(delayedStart());
	}

    IEnumerator delayedStart()
    {

        // This first wait also lets each indicator's own Start create its sprite list before
        // turnOn fills it. Lighting times are: 10 at 1.0s, 11 and 8 at 1.2s, 9 at 1.4s, and 12, 13
        // and 1 at 1.6s. Then 2 through 7 follow a second apart, up to 7.6s.
        yield return new WaitForSeconds(1f);
        theBusyIndicator10.turnOn();

        yield return new WaitForSeconds(0.2f);
        theBusyIndicator11.turnOn();
        theBusyIndicator8.turnOn();

        yield return new WaitForSeconds(0.2f);
        theBusyIndicator9.turnOn();

        yield return new WaitForSeconds(0.2f);
        theBusyIndicator12.turnOn();
        theBusyIndicator13.turnOn();
        theBusyIndicator1.turnOn();

        yield return new WaitForSeconds(1f);
        theBusyIndicator2.turnOn();

        yield return new WaitForSeconds(1f);
        theBusyIndicator3.turnOn();

        yield return new WaitForSeconds(1f);
        theBusyIndicator4.turnOn();

        yield return new WaitForSeconds(1f);
        theBusyIndicator5.turnOn();

        yield return new WaitForSeconds(1f);
        theBusyIndicator6.turnOn();

        yield return new WaitForSeconds(1f);
        theBusyIndicator7.turnOn();

        // Together with the next wait this adds three seconds, so indicator 1 goes off at 10.6s.
        yield return new WaitForSeconds(1f);

        yield return new WaitForSeconds(2f);
        theBusyIndicator1.turnOff();

        // Later turn-offs come every two seconds in index order, ending with indicator 13 at
        // 34.6s.
        yield return new WaitForSeconds(2f);
        theBusyIndicator2.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator3.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator4.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator5.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator6.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator7.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator8.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator9.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator10.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator11.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator12.turnOff();

        yield return new WaitForSeconds(2f);
        theBusyIndicator13.turnOff();
    }

}
