/*
 * Holds one component that survives scene loads and picks which queue address to use. Awake
 * publishes it through the static instance field and keeps its object across scene changes. Start,
 * guarded by IsInitialized, chooses the debug or production address from
 * GameConfiguration.DebugMode and then calls SendQueuedMessages. The choice is made once per
 * component, after the inspector values for both addresses have been applied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AWSSDK.Examples
{
    public class SQSExample : MonoBehaviour
    {

        public static SQSExample instance;

        public string IdentityPoolId = "";
        public string DebugQueueURL = "https://sqs.example/000000000000/qa-event-forwarder";
        public string ProdQueueURL = "https://sqs.example/000000000000/prod-event-forwarder";
        /// <summary>
        /// Starts as the production address and is only replaced inside Start, so code that reads
        /// it before Start sees this initial value.
        /// </summary>
        private string queueUrl = "https://sqs.example/000000000000/prod-event-forwarder";

        public bool IsInitialized = false;
        List<string> _earlyMessages = null;

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // Start is called before the first frame update
        void Start()
        {
            if (!IsInitialized)
            {
                if (GameConfiguration.DebugMode)
                        queueUrl = DebugQueueURL;
                else
                    queueUrl = ProdQueueURL;
                IsInitialized = true;
                SendQueuedMessages();
            }
        }

        private void DeleteQueueListener()
        {

        }

        public void SendMessageViaAnalytics(string msg)
        {

        }

        void SendAfterInitialized(string msg)
        {
        }

        void SendQueuedMessages()
        {

        }

        private void RetrieveMessageListener()
        {
        }
    }
}
