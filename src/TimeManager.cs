/*
 * Quits the application once a server-reported date and time reaches a configured expiration. When
 * doProtect is set, Awake starts getTime, which downloads the server time under a timeout. A
 * timeout or error quits; otherwise checkTime parses the text and compares it field by field. If
 * the expiry is still ahead, tryAgain waits checkEvery seconds of real time and restarts getTime,
 * so the check repeats for as long as the component lives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Sirenix.OdinInspector;

public class TimeManager : MonoBehaviour
{
    public bool doProtect;

    [ShowIf("doProtect", true), Tooltip("Day, Month, Year")]
    public Vector3 expirationDate;

    [ShowIf("doProtect", true), Tooltip("Hour, Minute, Second")]
    public Vector3 expirationTime;

    private string _url = "http://www.timeserver.example/time.php";
    private float timeOut = 5f;
    private float checkEvery = 3600f;

    private void Awake()
    {
        bool isBuilt = true;
        if (isBuilt && doProtect)
            StartCoroutine(getTime());
    }

    private IEnumerator getTime()
    {
        Debug.Log("==> step 1. Getting info from internet now!");
        var www = new WWW(_url);

        float timer = 0;
        bool failed = false;

        // Polls once per frame, and timer sums frame deltas, so the wait lasts about timeOut
        // seconds of scaled game time.
        while (!www.isDone)
        {
            if (timer > timeOut)
            {
                failed = true;
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        // Both a timeout and a request error end the application; only a completed, error-free
        // download reaches checkTime.
        if (failed || !string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            Application.Quit();
        }
        else
        {
            string _data = www.text;
            checkTime(_data);
        }
    }

    void checkTime(string _timeData)
    {
        // Expects a date and a time separated by a space.
        var temp = _timeData.Split(' ');
        var dateString = temp[0];
        var timeString = temp[1];

        temp = dateString.Split('-');
        // The date text must be month-day-year, because x takes the second field, y the first and
        // z the third to line up with expirationDate's day, month, year.
        var currentDate = new Vector3(float.Parse(temp[1]), float.Parse(temp[0]), float.Parse(temp[2]));

        bool timeAllow = false;

        // Compares year, then month, day, hour, minute and second; an earlier field allows, and a
        // tie falls through to the next, so an exact match quits. With an expiration of 12, 0, 0
        // on the same day, 11:59 is allowed and 12:00:00 is not.
        if (currentDate.z < expirationDate.z)
        {
            timeAllow = true;
        }
        else if (currentDate.z == expirationDate.z)
        {
            if (currentDate.y < expirationDate.y)
            {
                timeAllow = true;
            }
            else if (currentDate.y == expirationDate.y)
            {
                if (currentDate.x < expirationDate.x)
                {
                    timeAllow = true;
                }
                else if (currentDate.x == expirationDate.x)
                {
                    // The time text is parsed only on the expiry day and must be
                    // hour-minute-second separated by dashes.
                    temp = timeString.Split('-');
                    var currentTime = new Vector3(float.Parse(temp[0]), float.Parse(temp[1]), float.Parse(temp[2]));

                    if (currentTime.x < expirationTime.x)
                    {
                        timeAllow = true;
                    }
                    else if (currentTime.x == expirationTime.x)
                    {
                        if (currentTime.y < expirationTime.y)
                        {
                            timeAllow = true;
                        }
                        else if (currentTime.y == expirationTime.y)
                        {
                            if (currentTime.z < expirationTime.z)
                            {
                                timeAllow = true;
                            }
                        }
                    }
                }
            }
        }

        if (!timeAllow)
            Application.Quit();
        else
        {
            // A passed check schedules the next one after checkEvery, 3600 seconds.
            StartCoroutine(tryAgain(checkEvery));
        }
    }

    IEnumerator tryAgain(float time)
    {
        // Real time is used, so a paused or scaled Time.timeScale does not delay the recheck.
        yield return new WaitForSecondsRealtime(time);
        StartCoroutine(getTime());
    }
}
