/*
 * Carries a member's number, user name and e-mail as a WCF data contract, the type that
 * IAccountContract.GetMember sends back to callers.
 */
using System.Runtime.Serialization;

namespace Jalvodor.Wcf.IContract
{
    [DataContract]
    public class Member
    {
        /// <summary>
        /// 会员编号
        /// </summary>
        [DataMember]
        public int MemberID { get; set; }
        /// <summary>
        /// 会员名
        /// </summary>
        [DataMember]
        public string UserName { get; set; }
        /// <summary>
        /// E-mail
        /// </summary>
        [DataMember]
        public string Email { get; set; }
    }
}
