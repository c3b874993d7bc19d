namespace Lorvolin.CA.OutlookIntegration2010.Ribbon
{
    using Microsoft.Office.Core;

    using stdole;

    /// <summary>
    /// ボタンのインターフェイス
    /// </summary>
    public interface IRibbonButton
    {
        /// <summary>
        /// ボタンの表示テキスト取得関数
        /// </summary>
        /// <returns>ボタンの表示テキスト</returns>
        string GetLabel();

        /// <summary>
        /// ボタンの表示画像取得関数
        /// </summary>
        /// <param name="control">ボタンコントロール引数</param>
        /// <returns>ボタンの表示画像</returns>
        IPictureDisp GetImage(IRibbonControl control);

        /// <summary>
        /// ボタンの表示・非表示取得関数
        /// </summary>
        /// <returns>ボタンの表示・非表示</returns>
        bool GetVisible();

        /// <summary>
        /// ボタンの有効無効状態取得関数
        /// </summary>
        /// <returns>ボタンの有効無効状態</returns>
        bool GetEnable();

        /// <summary>
        /// ボタン押下時に実行される関数
        /// </summary>
        /// <param name="control">ボタンコントロール引数</param>
        void OnAction(IRibbonControl control);

        /// <summary>
        /// オーバーライドによってメニューの内容を変更する関数
        /// </summary>
        /// <returns>extendedUI内容</returns>
        string GetContent();
    }
}
