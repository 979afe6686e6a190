using System;
using System.Drawing;
using System.Windows.Forms;

namespace PluginInterface
{
    /// <summary>
    /// Contract every add-on implements so the host can describe, place, show and drive it.
    /// </summary>
    public interface IPlugin
    {
        //--------
        // General
        //--------

        /// <summary>
        /// プラグイン情報を使う気があるかは別にセットしておく必要があります
        /// </summary>
        IPluginHost Host { get; set; }

        /// <summary>
        /// プラグイン名
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 説明
        /// </summary>
        string Description { get; }

        /// <summary>
        /// 作成者
        /// </summary>
        string Author { get; }

        /// <summary>
        /// プラグイン バージョン
        /// </summary>
        string PluginVersion { get; }

        /// <summary>
        /// プラグインインターフェース バージョン
        /// </summary>
        string InterfaceVersion { get; }

        //-------------
        // Menu Helper
        //-------------

        /// <summary>
        /// Pluginsフォルダの下にあるディレクトリ名をメニュー名にします
        /// </summary>
        string Category { get; }

        /// <summary>
        /// CategoryのディレクトリのしたにDLL格納用のディレクトリを作り、プラグインを格納すると、
        /// サブカテゴリとしてそのディレクトリ名をメニュー名にします
        /// </summary>
        string SubCategory { get; }

        /// <summary>
        /// Category がメニューの場合のみ使われる
        /// </summary>
        Image CategoryIcon { get; }

        /// <summary>
        /// SubCategory  がメニューの場合のみ使われる
        /// </summary>
        Image SubCategoryIcon { get; }

        //-------------
        // Item Helper
        //-------------

        /// <summary>
        /// 有効かどうか通知します。
        /// </summary>
        bool Enable { get; }

        /// <summary>
        /// ステータスバーに表示する文字列
        /// </summary>
        string Message { get; }

        /// <summary>
        /// プラグインを識別する ID
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// このプラグインが削除可能かどうか通知します
        /// </summary>
        bool Deletable { get; }

        /// <summary>
        /// プラグインの実行中にアイコンをパターン登録したい時にセットしておきます
        /// </summary>
        Image ItemIcon { get; }

        /// <summary>
        /// プラグインのメイン画面となるユーザーコントロール
        /// </summary>
        UserControl MainInterface { get; }

        //------------------------
        // Node Life Cycle Events
        //------------------------

        void Initialize();
        /// <summary>
        /// This Dispose is a plain interface member, not IDisposable, so a using block will not
        /// call it.
        /// </summary>
        void Dispose();

        //---------------------
        // Activity Life Cycle
        //---------------------

        void OnCreate();
        /// <summary>
        /// Start, resume, pause, stop, destroy and restart hooks; the order in which they are
        /// called is up to the host.
        /// </summary>
        void OnStart();
        void OnResume();
        void OnPause();
        void OnStop();
        void OnDestroy();
        void OnRestart();

        //----------
        // Optional
        //----------

        void OnInstall();
        /// <summary>
        /// Install and uninstall notifications; an add-on with nothing to do can leave them empty.
        /// </summary>
        void OnUninstall();

    }
}
