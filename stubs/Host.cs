// Stand-in for the host framework's kernel and service bases (ArchitectureLayer): the element
// registry, the error notifications and the synchronous, single and loop services.
using System;
using System.Collections.Generic;
using System.Threading;
using ArchitectureLayer.Services;

namespace ArchitectureLayer.Architecture
{
    public interface IArchitectureElement { }

    public interface IKernel
    {
        string DomainId { get; }
        ElementsProvider ElementsProvider { get; }
        ServicesManager ServicesManager { get; }
    }

    public class Kernel : IKernel
    {
        public string DomainId { get; } = "ATV31";
        public ElementsProvider ElementsProvider { get; } = new ElementsProvider();
        public ServicesManager ServicesManager { get; } = new ServicesManager();
    }

    /// <summary>What the host registered at each path.</summary>
    public class ElementsProvider
    {
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public void Register(string path, object element) { elements[path] = element; }

        public T GetElement<T>(string path) where T : class
        {
            object element;
            elements.TryGetValue(path, out element);
            return element as T;
        }
    }

    /// <summary>Prints each notification as "level: text" and keeps it.</summary>
    public class ServicesManager
    {
        public readonly List<string> Errors = new List<string>();

        public void NotifyError(ErrorLevel level, string text)
        {
            Errors.Add(level + ": " + text);
            Console.WriteLine(level + ": " + text);
        }
    }
}

namespace ArchitectureLayer.Architecture.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultServiceAttribute : Attribute
    {
        public DefaultServiceAttribute(bool isDefault) { }
    }
}

namespace ArchitectureLayer.Services
{
    using ArchitectureLayer.Architecture;

    public enum ErrorLevel { Information, Warning, Error, Blocking, UNEXPECTED }

    public interface IServiceOwner
    {
        IKernel Kernel { get; }
    }

    public interface IAsynchronousServiceLauncher
    {
        void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result);
    }

    public abstract class Service
    {
        public readonly string ServiceId;
        protected readonly IServiceOwner owner;

        protected Service(string serviceId, IServiceOwner owner)
        {
            ServiceId = serviceId;
            this.owner = owner;
        }

        protected IKernel kernel { get { return owner.Kernel; } }
    }

    public abstract class SynchronousService : Service
    {
        protected SynchronousService(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }

        public object[] Execute(params object[] arguments) { return DoExecute(arguments); }

        protected abstract object[] DoExecute(params object[] arguments);
    }

    public abstract class AsynchronousService : Service
    {
        protected AsynchronousService(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }

        public abstract bool BeforeRun(params object[] arguments);

        public abstract object[] AfterRun(bool interupted, params object[] arguments);
    }

    public abstract class AsynchronousServiceSingle : AsynchronousService
    {
        protected AsynchronousServiceSingle(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }

        protected abstract void OnRun(params object[] arguments);

        public object[] Run(params object[] arguments)
        {
            BeforeRun(arguments);
            OnRun(arguments);
            return AfterRun(false, arguments);
        }
    }

    /// <summary>Runs DoOneStep every wait time on a background thread until Stop.</summary>
    public abstract class AsynchronousServiceLoop : AsynchronousService
    {
        private int waitTime = 100;
        private volatile bool stopping;
        private Thread thread;

        protected AsynchronousServiceLoop(string serviceId, IServiceOwner owner) : base(serviceId, owner) { }

        protected abstract void DoOneStep();

        protected void ChangeWaitTime(int milliseconds) { waitTime = milliseconds; }

        public void Start(params object[] arguments)
        {
            BeforeRun(arguments);
            stopping = false;
            thread = new Thread(() => { while (!stopping) { DoOneStep(); Thread.Sleep(waitTime); } }) { IsBackground = true };
            thread.Start();
        }

        public object[] Stop()
        {
            stopping = true;
            thread.Join();
            return AfterRun(true);
        }
    }
}
