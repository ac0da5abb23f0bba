/*
 * Plain serializable shapes for the client configuration JSON, filled by ConfigLoader through
 * JsonUtility.FromJson, which matches JSON keys to these field names, so renaming a field changes
 * the key it reads.
 */
using System;

namespace Branevia.SuperstarSoccer.Config
{
    [Serializable]
    public class ClientBackendConfig
    {
        public string rootEndpoint;
    }

    [Serializable]
    public class ClientMultiplayerConfig
    {
        public string photonAppId;
    }

    [Serializable]
    public class ClientAppUrl
    {
        public string android;
        public string ios;
        public string amazon;
    }

    [Serializable]
    public class ClientConfig
    {
        public ClientBackendConfig backend;
        public ClientMultiplayerConfig multiplayer;
        public ClientAppUrl appUrl;
    }
}
