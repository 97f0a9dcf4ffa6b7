/*
 * WCF duplex service contract. SessionMode.Required needs a binding that supports sessions, and
 * IWCFClientCallBack lets the service call clients back within that session. Most operations carry
 * ThirdPartyDataTransfer; Unsubscribe takes nothing, and the export and channel discovery
 * operations use their own types.
 */
using RentaZa.Wcf;
using System.ServiceModel;

namespace RentaZa.Interface
{
    [ServiceContract(CallbackContract = typeof(IWCFClientCallBack), SessionMode = SessionMode.Required)]
    public interface IWCFServer
    {
        [OperationContract]
        bool Subscribe(ThirdPartyDataTransfer dataTransfer);

        [OperationContract]
        bool Unsubscribe();

        [OperationContract]
        ThirdPartyDataTransfer AliveMessage(ThirdPartyDataTransfer dataTransfer);

        [OperationContract]
        bool OnConnection(ThirdPartyDataTransfer dataTransfer);

        /// <summary>
        /// This call is request-reply even though it returns void, so the caller blocks until the
        /// service finishes or the call times out.
        /// </summary>
        [OperationContract]
        void OnPlayBackTimeLine(ThirdPartyDataTransfer dataTransfer);

        [OperationContract]
        void OnMouseHover(ThirdPartyDataTransfer dataTransfer);

        [OperationContract]
        void OnMouseLeave(ThirdPartyDataTransfer dataTransfer);

        /// <summary>
        /// This is the only one-way operation here: the caller returns once the message is sent and
        /// receives no fault back.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnPlayerDragDrop(ThirdPartyDataTransfer dataTransfer);

        [OperationContract]
        void OnSelectedPanel(ThirdPartyDataTransfer dataTransfer);

        [OperationContract]
        void OnDoubleClickPanel(ThirdPartyDataTransfer dataTransfer);

        [OperationContract]
        void OnExportDataCallBack(ExportVideoData ExportdataTransfer);

        [OperationContract]
        void OnChannelDiscoveryCallBack(DiscoveredRecorderChannel discoveredChannel);
    }
}
