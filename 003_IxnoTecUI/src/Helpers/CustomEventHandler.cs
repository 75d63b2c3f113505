using System;

namespace IxnoTec.UI.Helpers
{
    public class CustomEventArgs  : EventArgs
    {  
    }

    public class CustomEventHandler
    {
        /// <summary>
        /// Static, so handlers stay attached until they unsubscribe.
        /// </summary>
        public static event EventHandler CustomEvent;

        /// <summary>
        /// Handlers run synchronously on the caller's thread.
        /// </summary>
        public static void RaiseMyCustomEvent(object sender, EventArgs args)
        {
            // check if any subscribers
            if(CustomEvent != null)    
            {
                // call all the subscribed event handlers
                CustomEvent(sender, args);  
            }
        }
    }
}
