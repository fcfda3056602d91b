/*
 * Holds whether a proxy is on and its IP, both set together through EnableProxy.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

namespace ColorGarden.Initialization.Service
{
    public interface IProxyService
    {
        bool Enabled { get; }
        string Ip { get; }
        void EnableProxy(bool enabled, string ip);
    }
}
