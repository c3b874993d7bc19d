using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Lorvolin.CA.OutlookIntegration2010;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookHostExample
{
    /// <summary>
    /// Plays Outlook's part: builds the store, loads ThisAddIn as Outlook does (ribbon XML through
    /// GetCustomUI, RibbonLoad, Startup) on a UI thread with a message loop, and turns user actions
    /// into the ribbon callbacks the XML names or into Outlook events.
    /// </summary>
    public class OutlookHost
    {
        private static readonly Dictionary<string, string> RibbonIds = new Dictionary<string, string>
        {
            { "explorer", "Microsoft.Outlook.Explorer" },
            { "contact", "Microsoft.Outlook.Contact" },
            { "mail", "Microsoft.Outlook.Mail.Read" }
        };

        private readonly Dictionary<string, XElement> ribbonXml = new Dictionary<string, XElement>();
        private Thread uiThread;
        private Control uiControl;
        private IRibbonExtensibility ribbon;
        private List<XElement> lastMenu = new List<XElement>();

        public OutlookHost()
        {
            Application = new ApplicationClass();
            Store = new OutlookStore(Application);
            Window = Application.ActiveExplorer();
            Application.Inspectors.NewInspector += OnNewInspector;
        }

        public ApplicationClass Application { get; private set; }
        public OutlookStore Store { get; private set; }
        public ThisAddIn AddIn { get; private set; }
        public RibbonUIClass RibbonUI { get; private set; }

        /// <summary>
        /// The window the actions act on: an Explorer or an Inspector.
        /// </summary>
        public object Window { get; set; }

        /// <summary>
        /// A window that opens becomes the current window, as it gets the focus in Outlook.
        /// </summary>
        private void OnNewInspector(Inspector inspector)
        {
            ContactItem contact = inspector.CurrentItem as ContactItem;
            MailItem mail = inspector.CurrentItem as MailItem;
            Console.WriteLine(null != contact
                ? string.Format("[Outlook] contact window opened: \"{0}\" business {1}{2}", contact.FullName,
                    contact.BusinessTelephoneNumber, contact.Saved ? string.Empty : " (new, unsaved)")
                : string.Format("[Outlook] mail window opened: \"{0}\" to: {1}", mail.Subject, mail.To));
            ((InspectorEvents_10_Event)inspector).Close += () =>
            {
                Console.WriteLine("[Outlook] window closed");
                if (Window == inspector)
                {
                    Window = Application.ActiveExplorer();
                }
            };
            Window = inspector;
        }

        /// <summary>
        /// Starts the UI thread and loads the add-in on it.
        /// </summary>
        public void Start()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            uiThread = new Thread(() =>
            {
                uiControl = new Control();
                uiControl.CreateControl();
                AddIn = new ThisAddIn();
                ribbon = AddIn.LoadAddIn(Application);
                foreach (KeyValuePair<string, string> ribbonId in RibbonIds)
                {
                    ribbonXml[ribbonId.Key] = XElement.Parse(ribbon.GetCustomUI(ribbonId.Value));
                }
                RibbonUI = new RibbonUIClass();
                Callback(ribbonXml["explorer"].Attribute("onLoad").Value, RibbonUI);
                AddIn.RaiseStartup();
                ready.Set();
                System.Windows.Forms.Application.Run();
            });
            uiThread.SetApartmentState(ApartmentState.STA);
            uiThread.IsBackground = true;
            uiThread.Start();
            ready.WaitOne();
        }

        /// <summary>
        /// Raises Shutdown and ends the message loop.
        /// </summary>
        public void Quit()
        {
            Ui(() => AddIn.RaiseShutdown());
            Ui(() => System.Windows.Forms.Application.ExitThread());
            uiThread.Join(5000);
        }

        /// <summary>
        /// Runs an action on the UI thread, as Outlook runs ribbon callbacks and events.
        /// </summary>
        public T Ui<T>(Func<T> action)
        {
            return (T)uiControl.Invoke(action);
        }

        public void Ui(System.Action action)
        {
            uiControl.Invoke(action);
        }

        /// <summary>
        /// The ribbon XML of the current window: the main window's, a contact's or a read mail's.
        /// </summary>
        private XElement CurrentXml()
        {
            Inspector inspector = Window as Inspector;
            if (null == inspector)
            {
                return ribbonXml["explorer"];
            }
            return ribbonXml[inspector.CurrentItem is ContactItem ? "contact" : "mail"];
        }

        /// <summary>
        /// One line per tab, group and control of the current window: tag, label, visible, enabled.
        /// </summary>
        public List<string> ListControls()
        {
            return Ui(() =>
            {
                List<string> lines = new List<string>();
                foreach (XElement element in CurrentXml().Descendants().Where(e => null != e.Attribute("tag")))
                {
                    string indent = element.Name.LocalName == "tab" ? string.Empty : element.Name.LocalName == "group" ? "  " : "    ";
                    lines.Add(string.Format("{0}{1} [{2}] label=\"{3}\" visible={4} enabled={5}", indent, element.Name.LocalName,
                        element.Attribute("tag").Value, Get(element, "getLabel", "label"), Get(element, "getVisible", "visible") ?? "True",
                        Get(element, "getEnabled", "enabled") ?? "True"));
                }
                return lines;
            });
        }

        /// <summary>
        /// Clicks a control by its Tag; a toggle button flips its pressed state.
        /// </summary>
        public void Click(string tag)
        {
            Ui(() =>
            {
                XElement element = Find(tag);
                if (element.Name.LocalName == "toggleButton")
                {
                    bool pressed = (bool)Callback(element.Attribute("getPressed").Value, Control(element));
                    Callback(element.Attribute("onAction").Value, Control(element), !pressed);
                }
                else
                {
                    Callback(element.Attribute("onAction").Value, Control(element));
                }
            });
        }

        /// <summary>
        /// Types text into a combo box, as the user ending the entry with Enter.
        /// </summary>
        public void Type(string tag, string text)
        {
            Ui(() =>
            {
                XElement element = Find(tag);
                Callback(element.Attribute("onChange").Value, Control(element), text);
            });
        }

        /// <summary>
        /// The dropdown items of a combo box.
        /// </summary>
        public List<string> Items(string tag)
        {
            return Ui(() =>
            {
                XElement element = Find(tag);
                int count = (int)Callback(element.Attribute("getItemCount").Value, Control(element));
                return Enumerable.Range(0, count)
                    .Select(i => (string)Callback(element.Attribute("getItemLabel").Value, Control(element), i)).ToList();
            });
        }

        /// <summary>
        /// Opens a dynamic menu and lists its buttons: label, tag, image and action callbacks.
        /// </summary>
        public List<string> Menu(string tag)
        {
            return Ui(() =>
            {
                XElement element = Find(tag);
                string content = (string)Callback(element.Attribute("getContent").Value, Control(element));
                lastMenu = string.IsNullOrEmpty(content) ? new List<XElement>()
                    : XElement.Parse(content).Descendants().Where(e => e.Name.LocalName == "button").ToList();
                return lastMenu.Select((e, i) => string.Format("{0}: \"{1}\" tag=\"{2}\" image={3} action={4}", i + 1,
                    Get(e, "getLabel", "label"), Attribute(e, "tag"), Attribute(e, "getImage"), Attribute(e, "onAction"))).ToList();
            });
        }

        /// <summary>
        /// Clicks the n-th (1-based) button of the last menu opened.
        /// </summary>
        public void MenuItem(int index)
        {
            Ui(() =>
            {
                XElement element = lastMenu[index - 1];
                Callback(element.Attribute("onAction").Value, Control(element));
            });
        }

        /// <summary>
        /// Selects items in the main window.
        /// </summary>
        public void Select(params object[] items)
        {
            Ui(() => (Application.ActiveExplorer() as ExplorerClass).Select(items));
        }

        /// <summary>
        /// Opens an item in its window, which becomes the current window.
        /// </summary>
        public void Open(object item)
        {
            Ui(() =>
            {
                if (item is ContactItem)
                {
                    ((ContactItem)item).Display(false);
                }
                else
                {
                    ((MailItem)item).Display(false);
                }
            });
            Window = Ui(() => Application.Inspectors.Cast<Inspector>().LastOrDefault(i => i.CurrentItem == item)) ?? Window;
        }

        /// <summary>
        /// Closes the current window (a main window only while another is open); the main window becomes current.
        /// </summary>
        public void Close()
        {
            Inspector inspector = Window as Inspector;
            ExplorerClass explorer = Window as ExplorerClass;
            if (null != inspector)
            {
                Ui(() => inspector.Close(OlInspectorClose.olDiscard));
            }
            else if (null != explorer && Application.Explorers.Count > 1)
            {
                Ui(() => explorer.Close());
            }
            Window = Application.ActiveExplorer();
        }

        /// <summary>
        /// Opens another main window (Explorers.NewExplorer), which becomes the current window.
        /// </summary>
        public void NewWindow()
        {
            Window = Ui(() =>
            {
                ExplorerClass explorer = Application.NewExplorer();
                explorer.Activate();
                return explorer;
            });
            Console.WriteLine("[Outlook] main window opened");
        }

        /// <summary>
        /// Makes the main window current.
        /// </summary>
        public void Main()
        {
            Window = Application.ActiveExplorer();
        }

        private XElement Find(string tag)
        {
            XElement element = CurrentXml().Descendants().FirstOrDefault(e => Attribute(e, "tag") == tag);
            if (null == element)
            {
                throw new ArgumentException("No control with tag " + tag);
            }
            return element;
        }

        private IRibbonControl Control(XElement element)
        {
            return new RibbonControlClass(Attribute(element, "id"), Attribute(element, "tag"), Window);
        }

        private string Get(XElement element, string callbackAttribute, string plainAttribute)
        {
            if (null != element.Attribute(callbackAttribute))
            {
                return Convert.ToString(Callback(element.Attribute(callbackAttribute).Value, Control(element)));
            }
            return Attribute(element, plainAttribute);
        }

        private static string Attribute(XElement element, string name)
        {
            return null != element.Attribute(name) ? element.Attribute(name).Value : null;
        }

        /// <summary>
        /// Calls a ribbon callback by name, as Office does through the add-in's dispatch interface.
        /// </summary>
        private object Callback(string name, params object[] arguments)
        {
            MethodInfo method = ribbon.GetType().GetMethods()
                .First(m => m.Name == name && m.GetParameters().Length == arguments.Length);
            try
            {
                return method.Invoke(ribbon, arguments);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("callback {0} failed: {1}", name, e.InnerException.Message);
                return null;
            }
        }
    }
}
