/*
 * Holds one incident's data: its ids, time, the user and session that lock it, attachment names,
 * history ids and parameter arrays. Most values come in through the constructor; the time,
 * event-management id, source device and source event are read-only after construction. Setting
 * CurrentConditionalState stores the value and then raises OnConditionStateChanged asynchronously.
 */
using VideoOS.Platform;
using System;
using System.Runtime.CompilerServices;

namespace RentaZa.Comman
{
	public class Incident
	{
		/// <summary>
		/// Backing field for CurrentConditionalState. The constructor writes it directly, so
		/// building an incident raises no state-change event.
		/// </summary>
		private Enum_ActionResultStatus currentConditionalState;
		private event EventHandler<Enum_ActionResultStatus> OnConditionStateChanged;
		/// <summary>
		/// Applies only to the field below, which formatter-based serialization skips.
		/// </summary>
		[NonSerialized]
		public int SnoozeTimeLeft;
		public Incident(int id, DateTime incidentTime, int deviceId, int eventId,
								int eventManagementId,
								EventStateTemplateObject currentEventStateObj,
								int lockedByUserId,
								string lockedByUserSessionId,
								string[] attachmentFileName, int[] incidentHistoryIds,
								Enum_ActionResultStatus state = Enum_ActionResultStatus.NotApplicable,
								string additionalInfo = "")
		{
			Id = id;
			IncidentTime = incidentTime;
			EventManagementId = eventManagementId;
			CurrentEventStateObject = currentEventStateObj;
			IncidentLockedByUserSessionId = lockedByUserSessionId;
			IncidentLockedByUserId = lockedByUserId;
			currentConditionalState = state;
			AdditionalInfo = additionalInfo;
			SourceDeviceId = deviceId;
			SourceEventId = eventId;
			attachments = attachmentFileName;
			IncidentHistoryIds = incidentHistoryIds;
		}
		public int IncidentLockedByUserId { get; set; }
		public string IncidentLockedByUserSessionId { get; set; }
		public string AdditionalInfo { get; private set; }

		public string[] attachments { get; set; }



		public int Id { get; set; }

		/// <summary>
		/// Get-only, so it can be set only in the constructor.
		/// </summary>
		public DateTime IncidentTime { get; }

		public int EventManagementId { get; }


		public int SourceDeviceId { get; }


		public int SourceEventId { get; }

		public int[] IncidentHistoryIds { get; set; }


		public Enum_ActionResultStatus CurrentConditionalState
		{
			get
			{
				return currentConditionalState;
			}
			set
			{
				currentConditionalState = value;
				// BeginInvoke starts the handlers without waiting for them, so the setter returns
				// at once and this incident is passed as sender.
				OnConditionStateChanged?.BeginInvoke(this, value, null, null);
			}

		}

		public EventStateTemplateObject CurrentEventStateObject { get; set; }

		/// <summary>
		/// The constructor does not set this array or the two below, so they are null until
		/// assigned.
		/// </summary>
		public double[] DoubleParaValues { get; set; }

		public DateTime[] DateTimeParaValues { get; set; }

		public string[] StringParaValues { get; set; }
	}


}
