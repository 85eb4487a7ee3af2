/*
 * One entry of the login answer's clockIn list, as parsed by JsonUtility.
 */
using System;

[Serializable]
public class ClockInName
{
    public string clockInname;
    public string clockInTime;
}
