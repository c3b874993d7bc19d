/*
 * Keeps a registry of wrapped Outlook inspector windows, keyed by each wrapper's Guid.
 * OnNewInspector looks at the window's current item and wraps only sent mail (when the mail
 * control flag is not "1") as JustSent, or contacts as Contact, then registers and initializes the
 * wrapper. Add links the wrapper back to this manager and subscribes to its Closed event; on
 * close, the handler resets the wrapper's manager and Remove unsubscribes and drops the entry.
 * GetWrappedInspector finds a registered wrapper by matching current items or contact identity.
 * Deinitialize deinitializes every wrapper, empties the registry and releases the add-in
 * reference.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Outlook = Microsoft.Office.Interop.Outlook;

using Lorvolin.CA.OutlookIntegrationCommon.AddIn;

using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2010.Inspector
{
    public class InspectorManager
    {
        /// <summary>
        /// アドインクラス参照
        /// </summary>
        
        private ThisAddIn thisAddIn;
        
        /// <summary>
        /// Getter
        /// </summary>
        public ThisAddIn ThisAddIn
        {
            get
            {
                return thisAddIn;
            }
        }

        /// <summary>
        /// Inspectorの一覧
        /// </summary>
        Dictionary<Guid, WrappedInspector> wrappedInspectors = new Dictionary<Guid, WrappedInspector>();

        /// <summary>
        /// InspectorManager　コンストラクタ
        /// </summary>
        /// <param name="thisAddIn">アドインクラス参照</param>
        public InspectorManager(ThisAddIn thisAddIn)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.thisAddIn = thisAddIn;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// インスペクタマネージャ初期化
        /// </summary>
        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// インスペクタマネージャ終了
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            foreach (KeyValuePair<Guid, WrappedInspector> kvp in wrappedInspectors) {
                kvp.Value.Deinitialize();
            }

            wrappedInspectors.Clear();

            // After this, the ThisAddIn property returns null.
            thisAddIn = null;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// InspectorをInspector管理クラスに登録する
        /// </summary>
        /// <param name="wrappedInspector">Inspectorクラス</param>
        public void Add(WrappedInspector wrappedInspector)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // A null wrapper is silently ignored.
            if (null != wrappedInspector) {
                // Dictionary.Add throws on a duplicate Id, and it does so before Manager is set or
                // the Closed handler is attached.
                wrappedInspectors.Add(wrappedInspector.Id, wrappedInspector);
                wrappedInspector.Manager = this;

                // This subscription is the only path that removes an entry when its window closes.
                wrappedInspector.Closed += OnWrappedInspectorClosed;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// ウィンドウタイプ判定
        /// </summary>
        /// <param name="inspector">Inspectorクラス</param>
        public void OnNewInspector(Outlook.Inspector inspector)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            if (null != inspector) {
                // windowType stays null for any item type not matched below, and in that case no
                // wrapper is created.
                WindowType? windowType = null;
                object item = inspector.CurrentItem;

                if (item is Outlook.MailItem) {
                    // メール送信を行わないように制御対象の場合は除外する
                    Outlook.MailItem mailItem = item as Outlook.MailItem;
                    if (null != mailItem) {
                        if (!("1").Equals(global::Lorvolin.CA.OutlookIntegration2010.GetConfigParameters.GetConfigParamters.GetOutlookMailControlFlag()))
                        {
                            // Only mail that has already been sent is wrapped. Unsent drafts, and
                            // all mail when the flag equals "1", leave windowType null.
                            if (mailItem.Sent) {
                                windowType = WindowType.JustSent;
                            }
                        }
                    }
                }

                if (item is Outlook.ContactItem) {
                    windowType = WindowType.Contact;
                }

                if (windowType.HasValue) {
                    // The wrapper is registered before Initialize runs, so its Manager is already
                    // set while it initializes.
                    WrappedInspector newInspector = new WrappedInspector(inspector, windowType);
                    Add(newInspector);
                    newInspector.Initialize();
                }
                // The item obtained from CurrentItem is released with FinalReleaseComObject
                // whether or not a wrapper was created.
                Marshal.FinalReleaseComObject(item);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// ラッパー済みのInspectorを取得
        /// </summary>
        /// <param name="inspector">Inspector</param>
        /// <returns>Inspectorラッパー</returns>
        public WrappedInspector GetWrappedInspector(Outlook._Inspector inspector)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            foreach (KeyValuePair<Guid, WrappedInspector> kvp in wrappedInspectors) {
                // The loop returns the first wrapper whose current item equals the given
                // inspector's current item, or null if none matches.
                if (Object.Equals(kvp.Value.Inspector.CurrentItem, inspector.CurrentItem)) {
                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return kvp.Value;
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return null;
        }

        public WrappedInspector GetWrappedInspector(Outlook._ContactItem contactItem)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            WrappedInspector result = null;

            foreach (KeyValuePair<Guid, WrappedInspector> kvp in this.wrappedInspectors) {
                Outlook._ContactItem item = kvp.Value.Inspector.CurrentItem as Outlook._ContactItem;
                if (null != item) {
                    // When both EntryIDs are present, they are compared ordinally ignoring case.
                    // The loop does not break, so the last matching wrapper wins.
                    if (!string.IsNullOrEmpty(item.EntryID) && !string.IsNullOrEmpty(contactItem.EntryID)) {
                        if (String.Compare(item.EntryID, contactItem.EntryID, StringComparison.OrdinalIgnoreCase) == 0) {
                            result = kvp.Value;
                        }
                    } else if (string.IsNullOrEmpty(item.EntryID) && string.IsNullOrEmpty(contactItem.EntryID)) {
                        // EntryID が GAL から取得した連絡先の場合はセットしなければ他の連絡先を示すいるエラーとなる
                        string oldID = contactItem.CustomerID;
                        // When both EntryIDs are empty, a fresh Guid is written to the argument's
                        // CustomerID and then read back through the wrapper's item. If both refer
                        // to the same contact object, item.CustomerID returns that new Guid and
                        // matches. A different unsaved contact keeps its own value and does not
                        // match.
                        contactItem.CustomerID = Guid.NewGuid().ToString();
                        // This overload compares culture-sensitively and case-sensitively. That is
                        // enough here, because an exact Guid string is being matched.
                        if (String.Compare(item.CustomerID, contactItem.CustomerID) == 0) {
                            result = kvp.Value;
                        }
                        // The original CustomerID is restored after every comparison, whether or
                        // not it matched.
                        contactItem.CustomerID = oldID;
                    } else {
                        // ここにはこないはず。item.EntryID または contactItem.EntryID のどちらかが不定。
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return result;
        }

        /// <summary>
        /// インスペクタ終了イベントコールバック
        /// </summary>
        /// <param name="id"></param>
        protected void OnWrappedInspectorClosed(Guid id)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try {
                // Indexing throws KeyNotFoundException for an unregistered id. That exception is
                // caught below and logged, so nothing is removed.
                wrappedInspectors[id].ResetManager();
                Remove(id);
            } catch (Exception ex) {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            } finally {

            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// インスペクタ削除
        /// </summary>
        /// <param name="id">コレクションよりインスペクタを削除する</param>
        private void Remove(Guid id)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // The handler is detached while the wrapper is still reachable by id. Once the entry
            // is removed, this manager holds no reference through which to unsubscribe.
            wrappedInspectors[id].Closed -= OnWrappedInspectorClosed; // must unregister before removing
            wrappedInspectors.Remove(id);

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
