// Stands in for the small third-party plug-ins: GoogleAnalyticsV3 (an empty component here),
// UltimateJoystick (the on-screen stick; the host sets Position) and Reports.Reports (crash reports).
using System;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
}

public class UltimateJoystick : MonoBehaviour
{
    /// <summary>The stick's position, each axis in -1..1; the host sets it.</summary>
    public Vector2 Position;

    public Vector2 GetPosition()
    {
        return Position;
    }

    public void ResetJoystick()
    {
        Position = new Vector2(0f, 0f);
    }
}

namespace Reports
{
    public static class Reports
    {
        public static void ForceCrash()
        {
            Host.Print("Reports.ForceCrash()");
            throw new InvalidOperationException("Reports.ForceCrash: forced crash");
        }
    }
}
