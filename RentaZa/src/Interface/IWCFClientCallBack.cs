/*
 * WCF callback contract that IWCFServer uses to push data to a client. VideoPanelCallBack is
 * one-way, so the service does not wait for the client to finish.
 */
using RentaZa.Wcf;
using System.ServiceModel;

namespace RentaZa.Interface
{
    [ServiceContract]
    public interface IWCFClientCallBack
    {
        [OperationContract(IsOneWay=true)]
        void VideoPanelCallBack(ThirdPartyDataTransfer dataTransfer);
    }
}
