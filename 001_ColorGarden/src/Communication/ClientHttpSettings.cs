/*
 * Holds fixed HTTP settings for the client as one shared instance. These are a ten-second request
 * timeout, three minimal response times of 2, 3 and 5 seconds, and a 500 ms network check
 * interval.
 */
using System;
using ApiCommunication.Http;
using Core.Http;

namespace ColorGarden.Communication
{
    public class ClientHttpSettings : IClientHttpSettings
    {
        public static readonly ClientHttpSettings Default = new ClientHttpSettings();
        public HttpSettings CoreHttpSettings { get; private set; }
        public int[] MinimalResponseTimesInMs { get; private set; }
        public int NetworkCheckIntervalMs { get; private set; }

        /// <summary>
        /// The private constructor makes Default the only instance.
        /// </summary>
        private ClientHttpSettings()
        {
            CoreHttpSettings = new HttpSettings
            {
                HttpTimeout = TimeSpan.FromSeconds(10)
            };

            MinimalResponseTimesInMs = new[] {2000, 3000, 5000};
            
            NetworkCheckIntervalMs = 500;
        }
    }
}
