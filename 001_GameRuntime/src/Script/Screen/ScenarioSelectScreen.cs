/*
 * Shows a scenario menu over a title image and opens a script screen for the chosen entry.
 * LoadContent loads the image and builds a list panel of four entries that share one Selected
 * handler. HandleInput moves the cursor, confirms or cancels, while Update and Draw animate and
 * draw the panel. Confirming starts a ScriptScreen on the shared ScriptEngine, whose Exited
 * callback restarts the title music when that screen ends; cancelling returns to the title.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameRuntime;
using Screen.Input;
using Screen.UI;

namespace Script.Screen
{
    /** シナリオ選択画面
     */
    public class ScenarioSelectScreen : global::Screen.GameScreen
    {
        // リストパネル
        private ListPanel scenarioListPanel;

        // タイトル画像
        private Texture2D texTitle;

        //　スクリプトエンジン
        private ScriptEngine engine;
        
        // 初期化
        public ScenarioSelectScreen( ScriptEngine engine)
        {
            // Both transitions take 0.2 s; Draw uses TransitionPosition to fade the title image.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            //　スクリプトエンジン
            this.engine = engine ;
        }

        // コンテンツの読み込み
        public override void LoadContent()
        {
            // 各種リソースの読み込み
            base.LoadContent();
            // The menu is built after the texture loads, because its entries read
            // ScreenManager.Font.
            texTitle = Content.Load<Texture2D>("Texture/SENARIO_SELECT");

            // メニュー項目の作成
            InitTitleMenu();
        }

        // リストキャンバス
        private void InitTitleMenu()
        {
            // シナリオ一覧

            // 座標
            scenarioListPanel = new ListPanel(
                /* bounds */ new Rectangle( 128, 360, 360, 148 ),
                /* orderDepth */ 100,
                /* position */ new Vector2(0, 50.0f),
                /* expanType */ ExpandType.TopLeftToButtomRight
            );

            // 表示できる数
            scenarioListPanel.ListViewSize = 4;

            // 選択肢
            ListEntry menu1 = new ListEntry(
                /* text */ "01 Scene01", 
                /* font */ ScreenManager.Font, 
                /* bounds */ new Rectangle( 16, 16, 1000, 30 ), 
                /* alignment */ UIAlignment.TopLeft,
                /* position */ Vector2.Zero ,
                /* color */ Color.White ,
                /* cursorColor */ Color.Black,
                0,
                0,
                Vector2.Zero
            );
            // The entries differ only in text; their order in the panel, not the text, decides
            // which script opens.
            ListEntry menu2 = new ListEntry(
                /* text */ "02 Scene02", 
                /* font */ ScreenManager.Font, 
                /* bounds */ new Rectangle( 16, 16, 1000, 30 ), 
                /* alignment */ UIAlignment.TopLeft,
                /* position */ Vector2.Zero ,
                /* color */ Color.White ,
                /* cursorColor */ Color.Black,
                0,
                0,
                Vector2.Zero
            );
            ListEntry menu3 = new ListEntry(
                /* text */ "03 Scene03", 
                /* font */ ScreenManager.Font, 
                /* bounds */ new Rectangle( 16, 16, 1000, 30 ), 
                /* alignment */ UIAlignment.TopLeft,
                /* position */ Vector2.Zero ,
                /* color */ Color.White ,
                /* cursorColor */ Color.Black,
                0,
                0,
                Vector2.Zero
            );
            ListEntry menu4 = new ListEntry(
                /* text */ "04 Scene04", 
                /* font */ ScreenManager.Font, 
                /* bounds */ new Rectangle( 16, 16, 1000, 30 ), 
                /* alignment */ UIAlignment.TopLeft,
                /* position */ Vector2.Zero ,
                /* color */ Color.White ,
                /* cursorColor */ Color.Black,
                0,
                0,
                Vector2.Zero
            );

            // All four entries share one handler, which uses the selected index to tell them
            // apart.
            menu1.Selected += EntrySelected;
            menu2.Selected += EntrySelected;
            menu3.Selected += EntrySelected;
            menu4.Selected += EntrySelected;

            // The order added here sets the list index that EntrySelected turns into a script
            // number.
            scenarioListPanel.AddComponent(menu1 );
            scenarioListPanel.AddComponent(menu2 );
            scenarioListPanel.AddComponent(menu3 );
            scenarioListPanel.AddComponent(menu4 );
            scenarioListPanel.IsFrameEnable = false;
        }

        // 更新
        public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
        {

            // メニュー項目更新
            scenarioListPanel.Update(gameTime, true);

            // Passing false for coveredByOtherScreen means the base update never treats this
            // screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);

            
        }

        // 入力処理
        public override void HandleInput( InputState input )
        {
            // shortcut
            PlayerIndex playerIndex = ControllingPlayer ?? PlayerIndex.One;

            // カーソルを下に
            if ( input.IsMenuDown( playerIndex ) )
            {
                // Each branch returns, so at most one action is handled per frame, and down is
                // checked before up.
                AudioManager.PlaySE( "MOVE" );
                scenarioListPanel.NextItem();
                return ;
            }

            // カーソルを上に
            if ( input.IsMenuUp( playerIndex ) )
            {
                AudioManager.PlaySE( "MOVE" );
                scenarioListPanel.PrevItem();
                return ;
            }

            // 決定
            if ( input.IsMenuSelect( playerIndex, out playerIndex ) )
            {
                // Makes the panel raise the current entry's Selected event, which reaches
                // EntrySelected.
                scenarioListPanel.OnSelectListEntry();
                return ;
            }
        
            // キャンセル
            if ( input.IsMenuCancel( playerIndex, out playerIndex ) )
            {
                AudioManager.PlaySE( "CANCEL" );
                ScriptTitleScreen.BackToTitle();
                return ;
            }
        }

        // 描画
        public override void Draw( GameTime gameTime )
        {
            // 黒で画面をクリア
            this.ScreenManager.Game.GraphicsDevice.Clear( Color.Black );

            // スプライトバッチ
            float transAlpha = 1.0f - TransitionPosition;
            // Alpha is 1 - TransitionPosition; at a position of 0.25 the title draws at 75%
            // opacity.
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteSheet sprite = this.ScreenManager.Sprite;
            spriteBatch.Begin();

            // タイトル
            spriteBatch.Draw( texTitle, new Rectangle( 0, 0, 1280, 720), Color.White * transAlpha );

            // メニュー
            scenarioListPanel.Draw( spriteBatch );

            spriteBatch.End();

            base.Draw(gameTime);
            
        }

        void EntrySelected(object sender, SelectEntryEventArgs evt )
        {
            // Title music stops before the script screen opens; ScriptExited starts it again.
            AudioManager.StopMusic();
            AudioManager.PlaySE( "SELECT" );
            // SelectedIndex is zero-based, so index 0 opens "Script/sample1" and index 3 opens
            // "Script/sample4".
            var screen = new ScriptScreen( "Script/sample" + ( evt.SelectedIndex + 1 ).ToString(), engine );
            screen.Exited = ScriptExited;
            ScreenManager.AddScreen( screen, ControllingPlayer );
        }
        // 戻ってきたら呼び出される
        void ScriptExited( object sender, PlayerIndexEventArgs evt )
        {
            // Runs when the script screen exits, bringing back the title music that EntrySelected
            // stopped.
            AudioManager.PlayMusic( "TITLE" );

        }
    }
}
