/*
 * Shared enums and compile-time flags for the client: docking modes, incident action kinds,
 * timeline colours, user roles, and constant switches for which features are shown.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace RentaZa.Comman
{
    public enum zDockMode
    {
        None,
        Outer,
        Inner,
    }

    public enum Enum_IncidentActionType
    {
        Automatic_Action = 0,
        SOP = 1,
        Comment = 2,
        Attachment = 3,
        Locked = 4,
        Unlocked = 5,
        Tag_Device = 6,
        Tag_Incident = 7,
        Conditional_State_Change = 8,
        Job_Done = 9,
    }

    public enum TimelineColor
    {
        Red = 0,
        Green = 1,
    }

    /// <summary>
    /// Starts at 1, so default(UserType) is 0 and matches no named role.
    /// </summary>
    public enum UserType
    {
        Admin = 1,
        Operator = 2,
    }

    /// <summary>
    /// Holds only constants, and const values are compiled into each caller, so changing one means
    /// rebuilding the code that reads it.
    /// </summary>
    public struct FeaturesVisibilityParameters
    {
        public const bool IsVmsOnly = false;

        public const bool IncidentFormMappedEntities = true;
        public const bool IncidentFormAttachment = true;
        public const bool IncidentFormTaggedEntities = true;


        public const bool Person = true;
        public const bool Company = true;
        public const bool Condition = true;

    }
}
