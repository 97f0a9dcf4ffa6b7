/*
 * Data types for events and incidents: EventArgs carriers that pair a DataRow with an event or an
 * incident, a serializable action-history hierarchy, and template nodes that collect that history.
 * Each history subclass passes its own fixed Enum_IncidentActionType to the base constructor, so
 * actionType tells which kind of record it is. EventStateTemplateObject links nodes through Next1
 * and Next2 and guards its action list with a lock, so actions can be added and read from
 * different threads.
 */
using System;
using System.Data;
using System.Linq;
using VideoOS.Platform.EventsAndState;

namespace RentaZa.Comman
{
    /// <summary>
    /// Row Information of Event
    /// </summary>
    public class EventRowInfo : EventArgs
    {
        /// <summary>
        /// Row and event are fixed at construction; the carrier adds no behavior of its own.
        /// </summary>
        public readonly DataRow Datarow;
        public readonly VideoOS.Platform.EventsAndState.Event ObjEvent;
        public EventRowInfo(DataRow dRow, VideoOS.Platform.EventsAndState.Event obj_Event)
        {
            this.Datarow = dRow;
            this.ObjEvent = obj_Event;
        }
    }

    /// <summary>
    /// Row information of Incident
    /// </summary>
    public class IncidentRowInfo : EventArgs
    {
        public readonly DataRow Datarow;
        public readonly Incident ObjIncident;
        /// <summary>
        /// Visible by default, and the constructor sets it again, so a new instance is visible
        /// until a caller changes it.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        /// <summary>
        /// Typed as object, so any grid row reference a caller chooses can be attached; nothing
        /// here reads it.
        /// </summary>
        public object DataGridViewRow { get; set; } = null;
        public IncidentRowInfo(DataRow dRow, Incident incident)
        {
            this.Datarow = dRow;
            this.ObjIncident = incident;
            IsVisible = true;
        }
    }

    #region Event/State/Action/History
    
    /// <summary>
    /// Base record for one step in an incident's history. Id and AdditionalInformation stay
    /// writable, while time, user and type are fixed at construction.
    /// </summary>
    [Serializable]
    public class EventStateActionHistory
    {
        public int Id;
        public readonly DateTime ActionTime;
        public readonly int UserId;
        public readonly Enum_IncidentActionType actionType;
        public string AdditionalInformation;
        /// <summary>
        /// Initialize incident action history
        /// </summary>
        /// <param name="id"></param>
        /// <param name="actionTime"></param>
        /// <param name="userId">User id -1 if not any user action</param>
        /// <param name="userActionType"></param>
        /// <param name="additionalInfo"></param>
        public EventStateActionHistory(int id, DateTime actionTime, int userId, Enum_IncidentActionType userActionType, string additionalInfo)
        {
            Id = id;
            ActionTime = actionTime;
            UserId = userId;
            actionType = userActionType;
            AdditionalInformation = additionalInfo;
        }
    }

    /// <summary>
    /// A comment entry whose Value holds the text; its type is always Comment.
    /// </summary>
    [Serializable]
    public class CommentHistory : EventStateActionHistory
    {
        public readonly string Value;
        public CommentHistory(int id, string value, DateTime actionTime, int userId, string additionalInfo)
            : base(id, actionTime, userId, Enum_IncidentActionType.Comment, additionalInfo)
        {
            this.Value = value;
        }
    }

    /// <summary>
    /// Records an SOP step by SopId; both SopId and IsSkipped stay writable after construction.
    /// </summary>
    [Serializable]
    public class SopHistory : EventStateActionHistory
    {
        /// <summary>
        /// Sop id 
        /// </summary>
        public int SopId;
        public bool IsSkipped;
        public SopHistory(int id, int sopId, bool isSkipped, DateTime actionTime, int userId, string additionalInfo)
            : base(id, actionTime, userId, Enum_IncidentActionType.SOP, additionalInfo)
        {
            SopId = sopId;
            IsSkipped = isSkipped;
        }
    }


    /// <summary>
    /// Attachment entry whose Value holds the attachment as a string; its type is always
    /// Attachment.
    /// </summary>
    [Serializable]
    public class FileAttachment : EventStateActionHistory
    {
        public readonly string Value;
        public FileAttachment(int id, string value, DateTime actionTime, int userId, string additionalInfo)
            : base(id, actionTime, userId, Enum_IncidentActionType.Attachment, additionalInfo)
        {
            this.Value = value;
        }
    }


    /// <summary>
    /// Links a device by DeviceId; its type is always Tag_Device.
    /// </summary>
    [Serializable]
    public class DeviceAttachment : EventStateActionHistory
    {
        public readonly int DeviceId;
        public DeviceAttachment(int id, int deviceId, DateTime actionTime, int userId, string additionalInfo) : base(id, actionTime, userId, Enum_IncidentActionType.Tag_Device, additionalInfo)
        {
            this.Id = id;
            this.DeviceId = deviceId;
        }
    }

    /// <summary>
    /// Links another record by Rec_No; its type is always Tag_Incident.
    /// </summary>
    [Serializable]
    public class IncidentAttachment : EventStateActionHistory
    {
        public readonly int Rec_No;
        public IncidentAttachment(int id, int rec_no, DateTime actionTime, int userId, string additionalInfo) : base(id, actionTime, userId, Enum_IncidentActionType.Tag_Incident, additionalInfo)
        {
            this.Id = id;
            this.Rec_No = rec_no;
        }
    }

    /// <summary>
    /// Entry for an automatic action. It is always created with user id -1 and type
    /// Automatic_Action, and its state can change later through CurrentState.
    /// </summary>
    [Serializable]
    public class AutoAction : EventStateActionHistory
    {

        Enum_ActionResultStatus currentState;
        /// <summary>
        /// The event's backing field is NonSerialized, so subscribers are kept out of serialization
        /// and a deserialized instance has no handlers.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler CurrentStateChanged;
        public int ActionId;
        public AutoAction(int id, int actionId, Enum_ActionResultStatus actionState, string additionalInfo, DateTime actionTime)
            : base(id, actionTime, -1, Enum_IncidentActionType.Automatic_Action, additionalInfo)
        {
           this.ActionId = actionId;
            currentState = actionState;
        }
        public Enum_ActionResultStatus CurrentState
        {
            get
            {
                return currentState;
            }
            // Raises CurrentStateChanged asynchronously via delegate BeginInvoke, so handlers run
            // on a thread-pool thread and must marshal to the UI themselves. BeginInvoke accepts
            // only a single-target delegate, so each handler is begun on its own.
            set
            {
                currentState = value;
                if (CurrentStateChanged != null)
                    foreach (EventHandler handler in CurrentStateChanged.GetInvocationList())
                        handler.BeginInvoke(this, null, null, null);
            }
        }
    }

    /// <summary>
    /// Lock, unlock and submit entries carry no data of their own. They differ only by the type
    /// passed to the base: Locked, Unlocked and Job_Done.
    /// </summary>
    [Serializable]
    public class LockIncidentFormAction : EventStateActionHistory
    {
        public LockIncidentFormAction(int id, int userId, string additionalInfo, DateTime actionTime) :
            base(id, actionTime, userId, Enum_IncidentActionType.Locked, additionalInfo)
        {
        }
    }

    [Serializable]
    public class UnLockIncidentFormAction : EventStateActionHistory
    {
        public UnLockIncidentFormAction(int id, int userId, string additionalInfo, DateTime actionTime) :
            base(id, actionTime, userId, Enum_IncidentActionType.Unlocked, additionalInfo)
        {
        }
    }


    [Serializable]
    public class SubmitIncidentFormAction : EventStateActionHistory
    {
        public SubmitIncidentFormAction(int id, int userId, string additionalInfo, DateTime actionTime) :
            base(id, actionTime, userId, Enum_IncidentActionType.Job_Done, additionalInfo)
        {
        }
    }

    #endregion

    #region Templates

    /// <summary>
    /// A node in an event-state template. Next1 and Next2 hold the Ids of following nodes, and
    /// IsFirstNode marks the start.
    /// </summary>
    [Serializable]
    public class EventStateTemplateObject
    {
        /// <summary>
        /// The identifier.
        /// </summary>
        public Guid Id;
        public int EventStateTemplateId { get; set; }
        public readonly Enum_EventStateObjectType EventStateObjectType;
        public int ObjectId;
        /// <summary>
        /// Not serialized, so a deserialized node starts with a null list. AddAction creates it
        /// when first needed, and the readers treat null as empty.
        /// </summary>
        [NonSerialized()]
        private System.Collections.Generic.List<EventStateActionHistory> listActionHistory;
        [NonSerialized()]
        public OnActionHistoryAdded OnActionAdded;
        public bool IsCompleted;
        public Guid Next1 { get; set; }
        public Guid Next2 { get; set; }
        public readonly bool IsFirstNode = false;
        /// <summary>
        /// Guards listActionHistory across threads.
        /// </summary>
        private object mLock = new object();
        /// <summary>
        /// Initializes a new instance of the <see cref="EventStateTemplateObject"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="eventStateObjectType">Type of the event state object.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <param name="eventStateTemplateId">The event state template identifier.</param>
        /// <param name="isFirstNode">if set to <c>true</c> [is first node].</param>
        public EventStateTemplateObject(Guid id, Enum_EventStateObjectType eventStateObjectType, int objectId, int eventStateTemplateId, bool isFirstNode = false)
        {
            this.Id = id;
            this.EventStateObjectType = eventStateObjectType;
            this.ObjectId = objectId;
            this.EventStateTemplateId = eventStateTemplateId;
            this.IsFirstNode = isFirstNode;
        }

        /// <summary>
        /// Adds the action.
        /// </summary>
        /// <param name="eventStateActionHistory">The event state action history.</param>
        public void AddAction(EventStateActionHistory eventStateActionHistory)
        {
            // The handler runs while mLock is held. Monitor locks are reentrant, so the handler
            // can call GetAllActions on the same thread, but other threads calling this node wait
            // until it returns.
            lock (mLock)
            {
                if (listActionHistory == null)
                    listActionHistory = new System.Collections.Generic.List<EventStateActionHistory>();
                listActionHistory.Add(eventStateActionHistory);
                if (OnActionAdded != null)
                    OnActionAdded.Invoke(this, eventStateActionHistory);
            }
        }

        /// <summary>
        /// Gets all actions.
        /// </summary>
        /// <returns></returns>
        public EventStateActionHistory[] GetAllActions()
        {
            // Returns a copy, so the caller can enumerate it while other threads add actions. It
            // is an empty array when nothing was added.
            lock (mLock)
            {
                if (listActionHistory == null)
                {
                    return new EventStateActionHistory[0];
                }
                else
                {
                    return listActionHistory.ToArray();
                }
            }
        }

        /// <summary>
        /// Gets the action by type.
        /// </summary>
        /// <param name="incidentActionType">Type of the incident action.</param>
        /// <returns></returns>
        public EventStateActionHistory GetActionByType(Enum_IncidentActionType incidentActionType)
        {
            // Returns the first entry of that type in insertion order, or null when none exists or
            // the list was never created.
            lock (mLock)
            {
                if (listActionHistory == null)
                {
                    return null;
                }
                else
                {
                    return listActionHistory.FirstOrDefault(x => x.actionType == incidentActionType);
                }
            }
        }
    }
    #endregion
}
