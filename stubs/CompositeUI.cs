// Stand-in for the Composite UI Application Block (CAB) and its ObjectBuilder: the members that the
// Duplicates module and its shell call. Building an object injects its services from the work item
// tree, creates its [CreateNew] properties and registers its command handlers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.ObjectBuilder
{
    [AttributeUsage(AttributeTargets.Property)]
    public class CreateNewAttribute : Attribute
    {
    }
}

namespace Microsoft.Practices.CompositeUI
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ServiceDependencyAttribute : Attribute
    {
    }

    public class ModuleInit
    {
        public virtual void Load()
        {
        }
    }

    public class Controller
    {
        [ServiceDependency]
        public WorkItem WorkItem { protected get; set; }
    }

    public class WorkItem
    {
        private readonly CommandCollection commands = new CommandCollection();

        public WorkItem()
        {
            WorkItems = new ManagedObjectCollection<WorkItem>(this);
            Items = new ManagedObjectCollection<object>(this);
            Services = new ServiceCollection(this);
            Workspaces = new WorkspaceCollection(this);
        }

        public WorkItem Parent { get; internal set; }
        public ManagedObjectCollection<WorkItem> WorkItems { get; private set; }
        public ManagedObjectCollection<object> Items { get; private set; }
        public ServiceCollection Services { get; private set; }
        public WorkspaceCollection Workspaces { get; private set; }

        /// <summary>
        /// One command per name for the whole work item tree.
        /// </summary>
        public CommandCollection Commands
        {
            get { return Parent == null ? commands : Parent.Commands; }
        }

        public void Run()
        {
            OnRunStarted();
        }

        protected virtual void OnRunStarted()
        {
        }

        public T BuildUp<T>(T item)
        {
            foreach (PropertyInfo property in item.GetType().GetProperties())
            {
                if (property.IsDefined(typeof(ServiceDependencyAttribute), true))
                    property.SetValue(item, property.PropertyType == typeof(WorkItem) ? this : Services.Get(property.PropertyType), null);
                else if (property.IsDefined(typeof(CreateNewAttribute), true))
                    property.SetValue(item, BuildUp(Activator.CreateInstance(property.PropertyType)), null);
            }
            foreach (MethodInfo method in item.GetType().GetMethods())
            {
                foreach (CommandHandlerAttribute handler in method.GetCustomAttributes(typeof(CommandHandlerAttribute), true))
                    Commands[handler.CommandName].ExecuteAction += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), item, method);
            }
            return item;
        }
    }

    public class ManagedObjectCollection<TItem>
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        private readonly WorkItem owner;

        internal ManagedObjectCollection(WorkItem owner)
        {
            this.owner = owner;
        }

        public T AddNew<T>() where T : TItem, new()
        {
            return AddNew<T>(Guid.NewGuid().ToString());
        }

        public T AddNew<T>(string id) where T : TItem, new()
        {
            T item = new T();
            WorkItem child = item as WorkItem;
            if (child != null)
                child.Parent = owner;
            items[id] = item;
            return (child ?? owner).BuildUp(item);
        }

        public T Get<T>(string id)
        {
            object item;
            return items.TryGetValue(id, out item) && item is T ? (T)item : default(T);
        }
    }

    /// <summary>
    /// Entries of one work item, with a lookup that goes on to its parents.
    /// </summary>
    public abstract class ScopedCollection<TKey, TValue>
    {
        protected readonly Dictionary<TKey, TValue> entries = new Dictionary<TKey, TValue>();
        private readonly WorkItem owner;

        internal ScopedCollection(WorkItem owner)
        {
            this.owner = owner;
        }

        protected abstract ScopedCollection<TKey, TValue> Of(WorkItem workItem);

        protected bool TryFind(TKey key, out TValue value)
        {
            for (WorkItem workItem = owner; workItem != null; workItem = workItem.Parent)
            {
                if (Of(workItem).entries.TryGetValue(key, out value))
                    return true;
            }
            value = default(TValue);
            return false;
        }
    }

    public class ServiceCollection : ScopedCollection<Type, object>
    {
        internal ServiceCollection(WorkItem owner) : base(owner)
        {
        }

        protected override ScopedCollection<Type, object> Of(WorkItem workItem)
        {
            return workItem.Services;
        }

        public void Add<T>(T service)
        {
            entries[typeof(T)] = service;
        }

        /// <summary>
        /// A type that no work item up the tree holds throws InvalidOperationException here, and so
        /// does a missing [ServiceDependency] property in BuildUp. CAB's Get(Type) instead returns
        /// null and throws ServiceMissingException only through the overload with ensureExists set
        /// to true.
        /// </summary>
        public object Get(Type serviceType)
        {
            object service;
            if (!TryFind(serviceType, out service))
                throw new InvalidOperationException(string.Format("Service {0} is not available in the work item tree.", serviceType.FullName));
            return service;
        }
    }

    public class WorkspaceCollection : ScopedCollection<string, IWorkspace>
    {
        internal WorkspaceCollection(WorkItem owner) : base(owner)
        {
        }

        protected override ScopedCollection<string, IWorkspace> Of(WorkItem workItem)
        {
            return workItem.Workspaces;
        }

        public void Add(IWorkspace workspace, string name)
        {
            entries[name] = workspace;
        }

        public IWorkspace this[string name]
        {
            get
            {
                IWorkspace workspace;
                TryFind(name, out workspace);
                return workspace;
            }
        }
    }
}

namespace Microsoft.Practices.CompositeUI.Commands
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandHandlerAttribute : Attribute
    {
        public CommandHandlerAttribute(string commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; private set; }
    }

    public class Command
    {
        public event EventHandler ExecuteAction;

        public void Execute(EventArgs e)
        {
            if (ExecuteAction != null)
                ExecuteAction(this, e);
        }
    }

    public class CommandCollection
    {
        private readonly Dictionary<string, Command> commands = new Dictionary<string, Command>();

        public Command this[string name]
        {
            get
            {
                Command command;
                if (!commands.TryGetValue(name, out command))
                    commands[name] = command = new Command();
                return command;
            }
        }
    }
}

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SmartPartAttribute : Attribute
    {
    }

    public interface ISmartPartInfo
    {
        string Title { get; set; }
        string Description { get; set; }
    }

    public interface ISmartPartInfoProvider
    {
        ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType);
    }

    public interface IWorkspace
    {
        void Show(object smartPart);
        void Close(object smartPart);
    }

    public class SmartPartInfoProvider : Component, ISmartPartInfoProvider
    {
        private readonly List<ISmartPartInfo> items = new List<ISmartPartInfo>();

        public List<ISmartPartInfo> Items
        {
            get { return items; }
        }

        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType)
        {
            return items.Find(smartPartInfoType.IsInstanceOfType);
        }
    }
}

namespace Microsoft.Practices.CompositeUI.WinForms
{
    public class TabSmartPartInfo : Component, ISmartPartInfo
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Shows each smart part on a tab page of its own, captioned with its TabSmartPartInfo title.
    /// </summary>
    public class TabWorkspace : TabControl, IWorkspace
    {
        public void Show(object smartPart)
        {
            Control control = (Control)smartPart;
            TabPage page = control.Parent as TabPage;
            if (page == null)
            {
                ISmartPartInfoProvider provider = smartPart as ISmartPartInfoProvider;
                ISmartPartInfo info = provider == null ? null : provider.GetSmartPartInfo(typeof(TabSmartPartInfo));
                page = new TabPage(info == null ? control.Name : info.Title);
                control.Dock = DockStyle.Fill;
                page.Controls.Add(control);
                TabPages.Add(page);
            }
            SelectedTab = page;
        }

        public void Close(object smartPart)
        {
            Control control = smartPart as Control;
            TabPage page = control == null ? null : control.Parent as TabPage;
            if (page == null)
                return;
            page.Controls.Remove(control);
            TabPages.Remove(page);
            page.Dispose();
        }
    }
}
