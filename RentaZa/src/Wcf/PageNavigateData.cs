/*
 * Carries two string lists over WCF. The initializers give empty lists on construction, but
 * DataContractSerializer skips them when deserializing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZa.Wcf
{
    [DataContract]
    public class PageNavigateData 
    {
        [DataMember]
        public List<string> FoundInEntities = new List<string>();

        [DataMember]
        public List<string> BookMarks = new List<string>();
    }
}
