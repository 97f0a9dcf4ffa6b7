using System.Runtime.Serialization;

namespace RentaZa.Wcf
{
    // The messages of IRecorderProvider. Nothing fills them yet.

    [DataContract]
    public class LoginIn
    {
    }

    [DataContract]
    public class LoginOut
    {
    }

    [DataContract]
    public class Response
    {
    }

    [DataContract]
    public class RecorderInformationWithAllChannel
    {
    }

    [DataContract]
    public class ResponsesCollection<T>
    {
    }

    [DataContract]
    public class AllRecordsResponse
    {
    }

    [DataContract]
    public class AllOldestRecordsWithLimit
    {
    }

    [DataContract]
    public class GetRecordingStatusResponse
    {
    }

    [DataContract]
    public class Value<T>
    {
    }
}
