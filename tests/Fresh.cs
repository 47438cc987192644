using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using CreditServerStandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new start of the game: the game keeps its state in statics, so the test body runs in a fresh
// AssemblyLoadContext. The points server stand-in and the data folder live outside, shared by the runs of one test.
public static class Fresh
{
    class Context : AssemblyLoadContext
    {
        public Context() : base(true) { }

        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            bool own = name.Name is "Tests" or "Game" or "Unity" or "LitJson";
            return own ? LoadFromAssemblyPath(path) : null;
        }
    }

    public static CreditServer Server => (CreditServer)AppDomain.CurrentDomain.GetData("server");
    public static string DataPath => (string)AppDomain.CurrentDomain.GetData("data");

    // Outside a fresh context: starts a server, runs the named methods of the caller's class, then the caller itself,
    // each in a fresh context, and returns true. Inside one: returns false, and the caller goes on with its body.
    public static bool Outside(params string[] runsBefore)
    {
        if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
        {
            return false;
        }
        MethodBase caller = new StackFrame(1).GetMethod();
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        var server = new CreditServer(url);
        server.Start();
        string data = Path.Combine(Path.GetTempPath(), "pigtests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        AppDomain.CurrentDomain.SetData("server", server);
        AppDomain.CurrentDomain.SetData("data", data);
        Environment.SetEnvironmentVariable("CREDIT_SERVER_URL", url);
        try
        {
            foreach (string name in runsBefore)
            {
                Run(caller.DeclaringType, name);
            }
            Run(caller.DeclaringType, caller.Name);
        }
        finally
        {
            server.Stop();
        }
        return true;
    }

    static void Run(Type type, string method)
    {
        var context = new Context();
        try
        {
            Type fresh = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location).GetType(type.FullName);
            fresh.GetMethod(method).Invoke(Activator.CreateInstance(fresh), null);
        }
        catch (TargetInvocationException e)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }
}
