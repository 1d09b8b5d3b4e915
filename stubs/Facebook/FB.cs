// Stands in for the Facebook SDK's entry point (Facebook.Unity.FB): sign-in, analytics and canvas
// billing. Plain: Init succeeds at once, logged app events are kept in LoggedEvents, and Canvas.Pay
// answers cancelled (unpaid) unless a test sets Canvas.PayForTests.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IPayResult : IResult
    {
    }

    public static class FB
    {
        public class AppEvent
        {
            public string name;
            public float? valueToSum;
            public Dictionary<string, object> parameters;
        }

        /// <summary>Every app event logged, oldest first.</summary>
        public static readonly List<AppEvent> LoggedEvents = new List<AppEvent>();

        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            IsInitialized = true;
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            LoggedEvents.Add(new AppEvent { name = logEvent, valueToSum = valueToSum, parameters = parameters });
        }

        public static class Canvas
        {
            /// <summary>Set only by a test: pay requests answer paid instead of cancelled.</summary>
            public static bool PayForTests = false;

            /// <summary>The product of every pay request, oldest first.</summary>
            public static readonly List<string> PayRequests = new List<string>();

            public static void Pay(string product, string purchaseType = "purchaseitem", int quantity = 1,
                int? quantityMin = null, int? quantityMax = null, string requestId = null,
                string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                PayRequests.Add(product);
                if (callback != null)
                {
                    callback(new PayResult(product, quantity, PayForTests));
                }
            }
        }

        private class PayResult : IPayResult
        {
            public PayResult(string product, int quantity, bool paid)
            {
                Cancelled = !paid;
                RawResult = "{\"product\":\"" + product + "\",\"quantity\":" + quantity + ",\"status\":\""
                    + (paid ? "completed" : "cancelled") + "\"}";
            }

            public string Error
            {
                get { return null; }
            }

            public bool Cancelled { get; private set; }
            public string RawResult { get; private set; }
        }
    }
}
