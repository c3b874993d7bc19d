namespace Lorvolin.CA.OutlookIntegration2010.Ribbon
{
    using Microsoft.Office.Core;
    using Lorvolin.CA.OutlookIntegration2010.Explorer;
    using Lorvolin.CA.OutlookIntegration2010.Inspector;

    /// <summary>
    /// RibbonItemsManagerクラスインターフェイス(Outlook2010,2013対応で使用) 
    /// </summary>
    public interface IRibbonItemsManager
    {
        /// <summary>
        /// 初期化処理 
        /// </summary>
        void Initialize();

        /// <summary>
        /// 終了時の処理 
        /// </summary>
        void Deinitialize();
        
        /// <summary>
        /// インスペクタの追加
        /// </summary>
        /// <param name="wrappedInspector">追加するwrappedインスペクタ</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        bool AddInspector(WrappedInspector wrappedInspector);

        /// <summary>
        /// インスペクタの削除
        /// </summary>
        /// <param name="wrappedInspector">削除するインスペクタ</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        bool RemoveInspector(WrappedInspector wrappedInspector);

        /// <summary>
        /// エクスプローラの追加
        /// </summary>
        /// <param name="wrappedExplorer">追加するエクスプローラ</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        bool AddExplorer(WrappedExplorer wrappedExplorer);

        /// <summary>
        /// エクスプローラの削除
        /// </summary>
        /// <param name="wrappedExplorer">削除するエクスプローラ</param>
        /// <returns>成功すればtrue、失敗すればfalse</returns>
        bool RemoveExplorer(WrappedExplorer wrappedExplorer);

        /// <summary>
        /// RibbonUIを取得する
        /// </summary>
        IRibbonUI RibbonUI { get; }
    }
}
