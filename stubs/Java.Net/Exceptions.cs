// Stand-in for Java's network exceptions, which Android's HTTP stack throws and AndroidHttpClient
// catches. .NET's HttpClient never throws them, so here they only let that class compile as it is.
using System;

namespace Java.Net
{
    public class UnknownHostException : Exception { }

    public class ConnectException : Exception { }

    public class NoRouteToHostException : Exception { }
}
