/*
 * Runs one call against a WCF service: it builds a channel factory from configuration, opens a
 * channel, hands it to the caller's delegate and returns the delegate's result. Communication or
 * timeout failures abort the channel rather than close it, and every caught exception is rethrown
 * unchanged. The factory is closed once the try block is left.
 */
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
            // The "*" name tells ChannelFactory to take the TContract endpoint from the
            // application configuration rather than from code.
            ChannelFactory<TContract> channelFactory = new ChannelFactory<TContract>("*");
            TContract channel = channelFactory.CreateChannel();
            ICommunicationObject communicationObject = channel as ICommunicationObject;
            if (communicationObject == null)
            {
                throw new ArgumentException("执行远程方法时服务契约代理协议为空。");
            }
            try
            {
                communicationObject.Open();//打开通讯通道
                TReturn result = func(channel);

                communicationObject.Close();//关闭通讯通道

                return result;
            }
            catch (CommunicationException)
            {

                // A faulted channel cannot be closed gracefully, because Close would throw again,
                // so Abort tears it down at once.
                communicationObject.Abort();
                throw;
            }
            catch (TimeoutException)
            {
                communicationObject.Abort();
                throw;
            }
            catch (Exception)
            {
                // Any other exception, such as one raised inside func, gets a graceful Close
                // before it is rethrown.
                communicationObject.Close();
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
