using System;

namespace Shikalog.Model
{
    /// <summary>
    /// You can use the <see cref="DataService"/> class to communicate with your own data source (web service, cloud,
    /// SQL Server, etc...)
    /// 
    /// See http://www.mvvmlight.net/doc/using-a-data-service-in-your-sample-app.cshtml for more details.
    /// </summary>
    public class DataService : IDataService
    {
        /// <summary>
        /// Calls back synchronously with a fixed item and a null error, so callers need no error
        /// path to use it.
        /// </summary>
        public void GetData(Action<DataItem, Exception> callback)
        {
            var item = new DataItem("Welcome to MVVM Light");
            callback(item, null);
        }
    }
}
