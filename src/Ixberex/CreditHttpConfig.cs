using System;

namespace Ixberex
{
    // Addresses of the points server and the remote config; settable, defaults from the environment (loopback).
    public static class CreditHttpConfig
    {
        public static string serverUrl = Environment.GetEnvironmentVariable("CREDIT_SERVER_URL") ?? "http://127.0.0.1:8765/";
        public static string remoteConfBaseUrl = Environment.GetEnvironmentVariable("CREDIT_REMOTE_CONF_URL");
        public static string remoteConfAppName = Environment.GetEnvironmentVariable("CREDIT_APP_NAME") ?? "sydatia";

        public static string remoteConfUrl
        {
            get
            {
                return (remoteConfBaseUrl ?? serverUrl).TrimEnd('/');
            }
        }
    }
}
