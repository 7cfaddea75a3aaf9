/*
 * Declares two settings calls: adding a test device and setting a URL prefix.
 */
namespace AudienceNetwork
{
    interface IAdSettingsBridge
    {
        void addTestDevice(string deviceID);
        void setUrlPrefix(string urlPrefix);
    }
}
