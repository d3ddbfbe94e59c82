// Stand-in for the device's advertising identifier: no ad tracking here, so it is the all-zero
// identifier that a device with tracking turned off reports.
using System;

namespace JellyTools.JellyAdIdentifier
{
    public static class JellyAdIdentifierUtil
    {
        public static string GetAdvertisingIdentifier()
        {
            return Guid.Empty.ToString();
        }
    }
}
