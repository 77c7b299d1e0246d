using System;
using System.ServiceModel;

namespace Jalvodor.Wcf.IContract.Helper
{
    public class WcfHelper
    {

        /// <summary>
        /// 执行远程方法(申明使用了*，这表明启用ConfigurationString进行配置)
        /// </summary>
        /// <typeparam name="TContract">服务契约</typeparam>
        /// <typeparam name="TReturn">返回结果类型</typeparam>
        /// <param name="func">委托</param>
        /// <returns></returns>
        public static TReturn InvokeService<TContract, TReturn>(Func<TContract, TReturn> func)
        {
            // "*" takes this contract's endpoint from the application configuration instead of
            // naming one.
            ChannelFactory<TContract> channelFactory = new ChannelFactory<TContract>("*");
            TContract contact = channelFactory.CreateChannel();
            ICommunicationObject obj = contact as ICommunicationObject;
            if (obj == null)
            {
                throw new ArgumentException("执行远程方法时服务契约代理协议为空。");
            }
            try
            {
                obj.Open();//打开通讯通道
                TReturn retun = func(contact);

                obj.Close();//关闭通讯通道

                return retun;
            }
            catch (CommunicationException)
            {

                // A channel that failed in communication may be faulted, and Close on it would
                // throw again, so it is aborted.
                obj.Abort();
                throw;
            }
            catch (TimeoutException)
            {
                obj.Abort();
                throw;
            }
            catch (Exception)
            {
                // Other exceptions, such as those thrown by func, leave the channel usable, so it
                // is closed normally.
                obj.Close();
                throw;
            }
            finally
            {
                // The channel is closed or aborted by now; closing the factory releases what it holds.
                channelFactory.Close();
            }
        }

    }
}
