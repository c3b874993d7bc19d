/*
 * Console driver for the host. It builds the host, maps short item names to the store's items,
 * starts the host, then reads one command per line until quit or end of input and passes each to
 * Run. A failing command prints its error and the loop goes on. Quit runs on both ways out of the
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Outlook;

namespace Lorvolin.CA.OutlookHostExample
{
    /// <summary>
    /// The host example: loads the add-in as Outlook does and reads user actions from stdin.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed for any command Run does not know, including help itself.
        /// </summary>
        private const string Help =
            "list | click <tag> | type <tag> <text> | items <tag> | menu <tag> | item <n> | select <item>[ <item>...] |\n" +
            "open <item> | close | main | window | add <name> <number> | edit <item> <number> | move <item> | wait <ms> | quit\n" +
            "items: alice bob carol team plain voice fax, and contacts added by first name";

        public static void Main()
        {
            OutlookHost host = new OutlookHost();
            // The table grows when add creates a contact, keyed by the lowercased name.
            Dictionary<string, object> items = new Dictionary<string, object>
            {
                { "alice", host.Store.Alice }, { "bob", host.Store.Bob }, { "carol", host.Store.Carol },
                { "team", host.Store.Team }, { "plain", host.Store.PlainMail },
                { "voice", host.Store.VoiceMail }, { "fax", host.Store.FaxMail }
            };
            host.Start();
            Console.WriteLine("Outlook host ready: add-in loaded, ribbon XML read, RibbonLoad and Startup called. Type help.");

            string line;
            // ReadLine returns null at end of input, which ends the loop just as quit does, so
            // host.Quit still runs.
            while (null != (line = Console.ReadLine()))
            {
                // At most three parts: the command, one argument, and the rest of the line kept
                // whole. For example, "type box hello world" gives "type", "box" and "hello
                // world", so typed text keeps its spaces.
                string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                // A missing argument, an unknown item name, a bad number or a wrong item kind
                // throws inside Run; the message is printed here and the next line is read.
                try
                {
                    if (words[0] == "quit")
                    {
                        break;
                    }
                    Run(host, items, words);
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            host.Quit();
            Console.WriteLine("Shutdown done.");
        }

        private static void Run(OutlookHost host, Dictionary<string, object> items, string[] words)
        {
            // Every known command prints "ok" after it succeeds; the default case returns early,
            // so help gets no "ok".
            switch (words[0])
            {
                case "list":
                    host.ListControls().ForEach(Console.WriteLine);
                    break;
                case "click":
                    host.Click(words[1]);
                    break;
                case "type":
                    host.Type(words[1], words[2]);
                    break;
                case "items":
                    host.Items(words[1]).ForEach(Console.WriteLine);
                    break;
                case "menu":
                    host.Menu(words[1]).ForEach(Console.WriteLine);
                    break;
                case "item":
                    host.MenuItem(int.Parse(words[1]));
                    break;
                case "select":
                    // Because of the three-part split, names after the second are packed into
                    // words[2]. Joining and splitting again recovers them all: "select alice bob
                    // carol" gives "alice" and "bob carol", then three items.
                    host.Select(string.Join(" ", words.Skip(1)).Split(' ').Select(name => items[name]).ToArray());
                    break;
                case "open":
                    host.Open(items[words[1]]);
                    break;
                case "close":
                    host.Close();
                    break;
                case "main":
                    host.Main();
                    break;
                case "window":
                    host.NewWindow();
                    break;
                case "add":
                    // Only the first word of the rest is used as the number: "add Dan 2004 x"
                    // stores 2004.
                    string[] contact = words[2].Split(' ');
                    // The created contact is kept in a local so the second host.Ui call can set
                    // and save it.
                    ContactItemClass added = host.Ui(() => host.Application.CreateItem(OlItemType.olContactItem) as ContactItemClass);
                    host.Ui(() => { added.FullName = words[1]; added.BusinessTelephoneNumber = contact[0]; added.Save(); });
                    // An existing key is overwritten, so "add Alice 9" replaces the store's alice
                    // entry in the table.
                    items[words[1].ToLowerInvariant()] = added;
                    break;
                case "edit":
                    // The cast throws for a name that is not a contact, such as team or plain;
                    // Main prints that error.
                    ContactItemClass edited = (ContactItemClass)items[words[1]];
                    host.Ui(() => { edited.BusinessTelephoneNumber = words[2]; edited.Save(); });
                    break;
                case "move":
                    // The moved item stays in the table under its name.
                    host.Ui(() => host.Application.ContactsFolder.MoveOut(items[words[1]]));
                    break;
                case "wait":
                    // Blocks reading of the next command for the given number of milliseconds.
                    Thread.Sleep(int.Parse(words[1]));
                    break;
                default:
                    Console.WriteLine(Help);
                    return;
            }
            Console.WriteLine("ok");
        }
    }
}
