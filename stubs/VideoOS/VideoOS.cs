// Stand-in for the VideoOS.Platform host SDK, which only runs inside its vendor's host program.
// It holds the members IMEnvironmentManager overrides and the types the code names; the
// environment manager that the program creates becomes EnvironmentManager.Instance.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VideoOS.Platform
{
    public delegate object MessageReceiver(Messaging.Message message, FQID destination, FQID sender);

    public class FQID
    {
    }

    public abstract class EnvironmentManager
    {
        public static EnvironmentManager Instance { get; private set; }

        protected EnvironmentManager()
        {
            Instance = this;
        }

        public virtual bool TraceFunctionCalls { get; set; }
        public abstract bool ApplicationLoggedOn { get; }
        public abstract List<string> MessageIdList { get; }
        public abstract void ExceptionHandler(string where, Exception exception);
        public abstract void ExceptionHandler(string nameOfClass, string where, Exception exception);
        public abstract void ExceptionDialog(string where, Exception exception);
        public abstract void ExceptionDialog(string nameOfClass, string where, Exception exception);
        public abstract object RegisterReceiver(MessageReceiver messageReceiver, Messaging.MessageFilter messageFilter);
        public abstract void UnRegisterReceiver(object registeredReceiver);
        public abstract Collection<object> SendMessage(Messaging.Message message, FQID destination, FQID sender);
        public abstract void PostMessage(Messaging.Message message, FQID destination, FQID sender);
    }
}

namespace VideoOS.Platform.Messaging
{
    public class Message
    {
    }

    public class MessageFilter
    {
    }
}

namespace VideoOS.Platform.EventsAndState
{
    public class Event
    {
    }
}
