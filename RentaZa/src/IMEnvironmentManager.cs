/*
 * Stand-alone EnvironmentManager that reports itself as always logged on and turns the platform's
 * messaging into no-ops. ExceptionHandler writes the location and message to the console, while
 * ExceptionDialog shows only the message in a message box. No receiver is ever registered, and
 * sent or posted messages go nowhere.
 */
using System;
using System.Collections.Generic;

namespace RentaZa
{
    public class IMEnvironmentManager : VideoOS.Platform.EnvironmentManager
    {
        public override bool TraceFunctionCalls
        {
            get;
            set;
        } = false;

        public override bool ApplicationLoggedOn
        {
            get { return true; }
        }

        public override List<string> MessageIdList
        {
            get;
        } = new List<string>();

        public override void ExceptionHandler(string where, Exception exception)
        {
            Console.WriteLine($"{where} : {exception.Message}");
        }

        public override void ExceptionHandler(string nameOfClass, string where, Exception exception)
        {
            Console.WriteLine($"{nameOfClass}.{where} : {exception.Message}");
        }

        public override void ExceptionDialog(string where, Exception exception)
        {
            System.Windows.Forms.MessageBox.Show(exception.Message, "Error");
        }

        public override void ExceptionDialog(string nameOfClass, string where, Exception exception)
        {
            System.Windows.Forms.MessageBox.Show(exception.Message, "Error");
        }

        /// <summary>
        /// Returns null as the registration handle, and UnRegisterReceiver ignores whatever it is
        /// given, so nothing is delivered to receivers.
        /// </summary>
        public override object RegisterReceiver(VideoOS.Platform.MessageReceiver messageReceiver, VideoOS.Platform.Messaging.MessageFilter messageFilter)
        {
            return null;
        }

        public override void UnRegisterReceiver(object registeredReceiver)
        {
        }

        /// <summary>
        /// Returns an empty collection, so callers see no replies rather than null.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<object> SendMessage(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID destination, VideoOS.Platform.FQID sender)
        {
            return new System.Collections.ObjectModel.Collection<object>();
        }

        public override void PostMessage(VideoOS.Platform.Messaging.Message message, VideoOS.Platform.FQID destination, VideoOS.Platform.FQID sender)
        {
        }
    }
}
