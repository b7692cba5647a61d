namespace Shikalog
{
    using System.Drawing;

    /// <summary>
    /// アプリケーション共通の設定・生成処理
    /// </summary>
    public static class GlobalSettings
    {
        /// <summary>
        /// 画像ファイルのパスからアイコン用のビットマップを生成する
        /// </summary>
        /// <param name="iconSource">画像ファイルのパス</param>
        /// <returns>IconImageSourceに設定するビットマップ</returns>
        public static Bitmap CreateImageIcon(string iconSource)
        {
            return new Bitmap(iconSource);
        }
    }
}
