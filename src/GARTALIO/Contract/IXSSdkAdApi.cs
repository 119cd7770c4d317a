/*
 * Ad and window hooks; OnGameWindowClose has overloads with and without a mode argument.
 */
using Entities;

namespace GARTALIO.Contract
{
    public interface IXSSdkAdApi
    {
        void ShowAd(int source, string type);
        void OnGameWindowShow(int source, int mode);
        void OnGameWindowClose(int source, int mode);

        void OnGameWindowClose(int source);
    }
}
