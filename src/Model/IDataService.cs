/*
 * Contract that delivers one DataItem, or an Exception, through a callback.
 */
using System;

namespace Shikalog.Model
{
    public interface IDataService
    {
        void GetData(Action<DataItem, Exception> callback);
    }
}
