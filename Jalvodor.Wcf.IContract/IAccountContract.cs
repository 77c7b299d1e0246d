using System.ServiceModel;
using System.Xml.Linq;


namespace Jalvodor.Wcf.IContract
{
    /// <summary>
    /// IAccountContract  会员账户服务
    /// </summary>
    [ServiceContract]
    public interface IAccountContract
    {
        /// <summary>
        /// 获取会员信息
        /// </summary>
        /// <param name="xmlPredicate">查询条件</param>
        /// <returns>会员基本信息</returns>
        [OperationContract]
        Member GetMember(XElement xmlPredicate);

    }
}
