using Shikalog.Model;
using System;

namespace Shikalog.Design
{
    /// <summary>
    /// You can use Blend or Visual Studio to add design-time objects to your
    /// project. This sample contains a small DataService class that you
    /// can fill with dummy data for your user interface.
    /// 
    /// You can also use it to quickly switch between test logic and your real
    /// business logic, e.g. you can use fake data for your UI tests, and call
    /// a test service that returns some dummy data. Of course, this service 
    /// can also call your actual business logic.
    /// 
    /// It is recommended to use another service that implements the same interface 
    /// to call the real business logic. You can use the ServiceLocator
    /// to switch between services easily. 
    /// </summary>
    public class DesignDataService : IDataService
    {
        /// <summary>
        /// モックデータ作成処理
        /// </summary>
        /// <param name="callback"></param>
        public void GetData(Action<DataItem, Exception> callback)
        {
            // Use this to create design time data

            var item = new DataItem("Welcome to MVVM Light [design]");

            // The callback runs synchronously, before GetData returns, with a fixed item and a
            // null error, so views have data at design time.
            callback(item, null);
        }
    }
}
