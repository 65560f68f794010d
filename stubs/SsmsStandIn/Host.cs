// Stands in for the SSMS host's automation objects (DTE2, AddIn, Commands2, CommandBars and their
// controls) for the Project Lucy add-in. Each is a transparent proxy whose calls go to the
// same-named public method of a plain object here; a member the stand-in lacks throws.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.CommandBars;

namespace SsmsStandIn
{
    public class HostProxy : RealProxy, IRemotingTypeInfo
    {
        readonly object _target;

        HostProxy(Type type, object target) : base(type)
        {
            _target = target;
        }

        public static T Make<T>(object target)
        {
            return (T)new HostProxy(typeof(T), target).GetTransparentProxy();
        }

        public static object TargetOf(object proxy)
        {
            return ((HostProxy)RemotingServices.GetRealProxy(proxy))._target;
        }

        public string TypeName { get; set; }

        // One object answers under several of the host's interfaces (a DTE2 is also a DTE).
        public bool CanCastTo(Type fromType, object o)
        {
            return true;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            MethodInfo method = _target.GetType().GetMethods().FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == call.ArgCount);
            if (method == null)
                return new ReturnMessage(new NotImplementedException("The SSMS stand-in has no " + call.MethodBase.DeclaringType.Name + "." + call.MethodName), call);
            // An omitted COM argument arrives as Type.Missing, which reflection would refuse.
            object[] args = call.Args.Select(arg => arg == Type.Missing ? null : arg).ToArray();
            try
            {
                return new ReturnMessage(method.Invoke(_target, args), args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException ex)
            {
                return new ReturnMessage(ex.InnerException, call);
            }
        }
    }

    /// <summary>
    /// The host and its command model: answers as DTE2 (and DTE), AddIn, Commands2 and CommandBars.
    /// </summary>
    public class Host
    {
        public readonly string ProgID;
        public readonly List<HostCommand> Commands = new List<HostCommand>();
        public readonly HostBar MenuBar = new HostBar("MenuBar");

        public Host(string progID)
        {
            ProgID = progID;
        }

        public DTE2 Application
        {
            get { return HostProxy.Make<DTE2>(this); }
        }

        public AddIn AddIn
        {
            get { return HostProxy.Make<AddIn>(this); }
        }

        public object get_DTE()
        {
            return Application;
        }

        public string get_ProgID()
        {
            return ProgID;
        }

        public object get_Commands()
        {
            return HostProxy.Make<Commands2>(this);
        }

        public object get_CommandBars()
        {
            return HostProxy.Make<CommandBars>(this);
        }

        public object get_Item(object name)
        {
            if (!name.Equals(MenuBar.Name))
                throw new ArgumentException("No command bar " + name);
            return HostProxy.Make<CommandBar>(MenuBar);
        }

        public object Item(object name, int id)
        {
            HostCommand command = Commands.FirstOrDefault(c => c.Name.Equals(name));
            if (command == null)
                throw new ArgumentException("No command " + name);
            return HostProxy.Make<Command>(command);
        }

        public object AddNamedCommand2(object addIn, string name, string buttonText, string tooltip, bool msoButton, object bitmap, object contextUIGuids, int status, int style, object controlType)
        {
            string fullName = ((AddIn)addIn).ProgID + "." + name;
            if (Commands.Any(c => c.Name == fullName))
                throw new ArgumentException("A command " + fullName + " exists already");
            var command = new HostCommand(this, fullName, buttonText);
            Commands.Add(command);
            return HostProxy.Make<Command>(command);
        }
    }

    public class HostCommand
    {
        readonly Host _host;
        public readonly string Name;
        public readonly string Caption;
        public object[] Bindings = new object[0];
        readonly List<HostControl> _controls = new List<HostControl>();

        public HostCommand(Host host, string name, string caption)
        {
            _host = host;
            Name = name;
            Caption = caption;
        }

        public string get_Name()
        {
            return Name;
        }

        public object get_Bindings()
        {
            return Bindings;
        }

        public void set_Bindings(object bindings)
        {
            Bindings = (object[])bindings;
        }

        /// <summary>
        /// Deletes the command and the controls still on a bar for it.
        /// </summary>
        public void Delete()
        {
            _host.Commands.Remove(this);
            foreach (HostControl control in _controls)
                control.Bar.Controls.Remove(control);
        }

        public object AddControl(object owner, int position)
        {
            var control = new HostControl(Caption, null);
            _controls.Add(control);
            return ((HostBar)HostProxy.TargetOf(owner)).Insert(control, position);
        }
    }

    /// <summary>
    /// A command bar; it also answers as its own Controls collection.
    /// </summary>
    public class HostBar
    {
        public readonly string Name;
        public readonly List<HostControl> Controls = new List<HostControl>();

        public HostBar(string name)
        {
            Name = name;
        }

        public object get_Controls()
        {
            return HostProxy.Make<CommandBarControls>(this);
        }

        public int get_Count()
        {
            return Controls.Count;
        }

        public object Add(object type, object id, object parameter, object before, object temporary)
        {
            return Insert(new HostControl(null, new HostBar(null)), before is int ? (int)before : Controls.Count + 1);
        }

        /// <summary>
        /// Puts the control at a position counted from 1.
        /// </summary>
        public object Insert(HostControl control, int position)
        {
            control.Bar = this;
            Controls.Insert(Math.Max(0, Math.Min(position - 1, Controls.Count)), control);
            return HostProxy.Make<CommandBarPopup>(control);
        }
    }

    /// <summary>
    /// A control on a bar: a command's button, or a popup with its own bar.
    /// </summary>
    public class HostControl
    {
        public HostBar Bar;
        public string Caption;
        public bool BeginGroup;
        public readonly HostBar PopupBar;

        public HostControl(string caption, HostBar popupBar)
        {
            Caption = caption;
            PopupBar = popupBar;
        }

        public void set_Caption(string caption)
        {
            Caption = caption;
        }

        public void set_BeginGroup(bool beginGroup)
        {
            BeginGroup = beginGroup;
        }

        public object get_CommandBar()
        {
            return HostProxy.Make<CommandBar>(PopupBar);
        }

        public void Delete(object temporary)
        {
            Bar.Controls.Remove(this);
        }
    }
}
