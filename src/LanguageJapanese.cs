/*
 * Supplies the Japanese localization: a display name, Unity's system-language value, a regular and
 * a bold TextMesh Pro font asset, and a table that maps @-prefixed English UI strings to Japanese
 * text. The fonts and the table are each built on first access and kept in a private field, so
 * later reads hand back the same object. Two helper methods read that same table to write text
 * files. One writes a three-line block per entry for translators and fills in translations the
 * caller passes in. The other gathers every distinct character used by the keys and values into a
 * single string. Both go through Translations, so calling either one builds the table if no
 * earlier read has.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;


/// <summary>
/// Supplies Japanese values for the members the base type declares as overridable, plus two
/// file-writing helpers that exist only on this type.
/// </summary>
public class LanguageJapanese : GenLanguage
{
    /// <summary>
    /// Holds the regular font once it has been loaded, so the Resources lookup runs at most once
    /// while the load succeeds. It stays null until the first read of OverrideFontAsset.
    /// </summary>
    private TMP_FontAsset fontAsset;
    /// <summary>
    /// Holds the bold font once it has been loaded. It is filled only by OverrideFontAssetBold and
    /// is kept apart from the regular font, so each style loads on its own schedule.
    /// </summary>
    private TMP_FontAsset fontAssetBold;

    /// <summary>
    /// A fixed label that is never localized. Every call returns the same literal.
    /// </summary>
    public override string LanguageName { get { return "Japanese"; } }
    /// <summary>
    /// Unity's enum value for Japanese, so code holding a SystemLanguage can match it against this
    /// instance.
    /// </summary>
    public override SystemLanguage SystemLanguage { get { return SystemLanguage.Japanese; } }

    /// <summary>
    /// Returns the regular font, loading it from Resources on the first read and caching it. If the
    /// asset is missing, the field stays null and each later read tries the load again.
    /// </summary>
    public override TMP_FontAsset OverrideFontAsset
    {
        get
        {
            // Unity overloads == for its objects, so a font asset that has been destroyed also
            // counts as null here and is loaded again. It is not returned as a dead reference.
            if (fontAsset == null)
            {
                // The path is relative to a Resources folder and has no file extension. If nothing
                // of type TMP_FontAsset sits at that path, Load returns null.
                fontAsset = Resources.Load<TMP_FontAsset>("Localization/Fonts/Japanese");
            }
            return fontAsset;

        }
    }

    /// <summary>
    /// Works the same way as OverrideFontAsset but uses its own field and asset path. Loading the
    /// bold font never loads the regular one, and loading the regular one never loads the bold one.
    /// </summary>
    public override TMP_FontAsset OverrideFontAssetBold
    {
        get
        {
            // Tests this property's own cache only. The regular font field has no effect on
            // whether this load runs.
            if (fontAssetBold == null)
            {
                // Points at a separate asset beside the regular one. If it is missing, this
                // property returns null even when the regular font loaded.
                fontAssetBold = Resources.Load<TMP_FontAsset>("Localization/Fonts/JapaneseBold");
            }
            return fontAssetBold;
        }
    }

    /// <summary>
    /// Starts as null and is assigned once, the first time Translations is read. From then on the
    /// same instance is returned, so a caller that adds or changes entries changes what every later
    /// reader sees.
    /// </summary>
    private Dictionary<string, string> cachedTranslation;
    public override Dictionary<string, string> Translations
    {
        get
        {
            // Builds the table only on the first successful read. Every read after that skips the
            // whole initializer and returns the stored instance.
            if (cachedTranslation == null)
            {
                // A collection initializer calls Add once for each pair, in the order written. A
                // key repeated with the exact same case throws ArgumentException, and the field
                // then stays null, so every later read throws again. The default comparer is
                // ordinal and case-sensitive, so "@Arrow Keys" and "@Arrow keys" count as two
                // different keys and can both be present. Values keep the spacing they need for
                // text joined around them. For example, "@ obstacle credits" maps to a value that
                // starts with a space.
                cachedTranslation = new Dictionary<string, string>
                {
                {"@Would you like to hop right into the tutorial? (Real gamers do so)", "チュートリアルやっちゃう？（ゲーマーならやるよね）"},
                {"@No, I really, really don't want to, but I appreciate the offer and will check out the tutorial some time later perhaps.", "いや、本当に、本当にやりたくないんです。でも、その申し出には感謝していますし、おそらく後でチュートリアルをやってみるつもりです。多分ね。"},
                {"@Yes please!", "もちろんさ！"},
                {"@Understandable, have a great day!", "わかったよ、素晴らしい一日を!"},
                {"@Options", "設定"},
                {"@Upgrade", "アップグレード"},
                {"@Back", "戻る"},
                {"@Buy", "買う"},
                {"@Yes", "うん"},
                {"@No", "いいえ"},
                {"@Do you want to unlock this obstacle?", "アイテムをアンロックする？"},
                {"@Not enough money", "お金が足りないよ"},
                {"@Ingame cost: ", "ゲーム中のクレジット: "},
                {"@Cost: ", "コイン: "},
                {"@This obstacle might be unlocked when you level up", "このアイテムはレベルアップした時に解放されるよ"},
                {"@You have to buy the previous obstacle first", "ひとつ前のアップグレードを先にしてね"},
                {"@Exit Game", "ゲーム終了"},
                {"@Tutorial Map", "チュートリアルマップ"},
                {"@Play", "プレイ！"},
                {"@Splitscreen Players", "画面分割をする人数"},
                {"@Splitscreen", "画面分割"},
                {"@No additional input devices found", "他のデバイスの入力が見つからないよ"},
                {"@Local Game", "ローカルゲーム"},
                {"@Start Queueing", "ゲームを§始める"},
                {"@Leave lobby", "ロビーを出る"},
                {"@Create lobby", "ロビーを作る"},
                {"@Lobby", "ロビー"},
                {"@Left Click to switch to mouse and keyboard", "左クリックでキーボード操作に変える"},
                {"@Press Both Shoulder buttons to switch to gamepad", "両方のトリガーボタンでパッド操作に変える"},
                {"@Horns", "ホーン"},
                {"@Cancel", "キャンセル"},
                {"@Apply", "適用"},
                {"@Confirm", "確定"},
                {"@Fullscreen", "フルスクリーン"},
                {"@Player 1", "プレイヤー１"},
                {"@Player 2", "プレイヤー２"},
                {"@Player 3", "プレイヤー３"},
                {"@Player 4", "プレイヤー４"},
                {"@Profile Name", "プロファイルの名前"},
                {"@Music", "BGM"},
                {"@Audio", "音声設定"},
                {"@Display", "画面設定"},
                {"@Main Volume", "メインボリューム"},
                {"@New Profile", "新しいプロファイル"},
                {"@Next Map 0:", "次のマップまで 0:"},
                {"@Results", "結果"},
                {"@Scored the most race points", "レースポイント部門金賞"},
                {"@Highest in goal", "ゴールの高さ部門金賞"},
                {"@Built the most used obstacles", "置いたアイテムの数部門金賞"},
                {"@Killed the most cubes", "キル数部門金賞"},
                {"@New obstacle unlocked:", "アンロックした新アイテム:"},
                {"@New upgrade available", "新アップグレード！"},
                {"@Team Blue", "ブルーチーム"},
                {"@Team Red", "レッドチーム"},
                {"@Team Green", "グリーンチーム"},
                {"@Team Yellow", "イエローチーム"},
                {"@Your team:", "あなたのチーム:"},
                {"@Credits: ", "クレジット: "},
                {"@No obstacles unlocked in this category", "このカテゴリーで解除されたアイテムはないよ"},
                {"@Reset Obstacle", "アイテムを§リセット"},
                {"@Round ", "ラウンド"},
                {"@Ready", "準備完了"},
                {"@Build", "ビルド"},
                {"@Starting...", "準備はいい？"},
                {"@Start in: ", "始まるまで: "},
                {"@Controls", "操作設定"},
                {"@Exit", "終了"},
                {"@Upgrade Obstacles", "アイテムをアップグレード"},
                {"@Points Round ", "ラウンドポイント"},
                {"@Position", "順位ポイント"},
                {"@Height in goal", "高さポイント"},
                {"@Helpfull Obstacles", "お助けポイント"},
                {"@Deadly Obstacles", "お邪魔ポイント"},
                {"@Time Left: ", "残り時間: "},
                {"@Back to menu", "メニューに戻る"},
                {"@Surrender", "もうだめだ！降参だ！"},
                {"@Resume", "続ける"},
                {"@Expand", "詳細"},
                {"@Next", "次のキューブ"},
                {"@Prev", "前のキューブ"},
                {"@Spectating: ", "観戦中: "},
                {"@Vote next map 0:", "次はどのマップにする？ 0:"},
                {"@ votes", "投票済み"},
                {"@Build!", "つくれ！"},
                {"@Leave the Game?", "ゲームをやめる？"},
                {"@Leave", "やめる"},
                {"@Hello and welcome to the bright world of Cube Racer. Control your cube with the W, A, S and D keys to roll forward", "やあ！CubeRacerのステキな世界へようこそ！§WASDキーでキューブをコントロールして、§前に転がそう！"},
                {"@Well done. Now use your skills to maneuver this path. If you fall down, reset yourself with R", "いいね！この道をあなたの操縦スキルを使って通ってみてよ！もし落ちちゃったら、Rキーでチェックポイントからリセットできるからね"},
                {"@Nicely done! Maybe you already figured out, that you can jump using SPACE. Try this to proceed", "ステキ！スペースキーでジャンプできることは、もう知ってるよね。障害物を超えるためにやってみて！"},
                {"@Now try to climb up the walls. Hold down SPACE and only SPACE to move up faster", "壁のぼりの時間だよ！スペースキーを長押しして壁を登ってね。スペースキーだけを押すと早く登れるよ"},
                {"@Awesome! See that turn ahead? Use left and right arrow keys to turn your camera to follow the path", "素晴らしい！この先の道が曲がってるのが見える？§左キーと右キーを使って道に合わせて§カメラを回転させてみて"},
                {"@Perfect. Now your ready to race. But wait, there is more. But what is it...?", "完璧だ。これでレースの準備は完了！でも待って、まだあるみたい。それはなんだろうね...？"},
                {"@... Oooh that's right. You can build obstacles. Let's try that out!", "... おぉーなるほど、障害物を作ることができるんだ。§試してみようよ！"},
                {"@Try to stick to the wall while jumping forward", "前にジャンプしている時に壁にくっついてみよう"},
                {"@Hit SPACE right before landing to do a longer jump", "着地直前にSPACEキーを押すとロングジャンプが発動するよ"},
                {"@Drive faster on a flat ground by quickly driving backwards for sticking on the ground", "平らな場所ではより速く走れるよ。すばやく後ろに入力して粘着力を高めてね"},
                {"@Now try moving your camera with your mouse", "今度はマウスでカメラを動かしてみよう"},
                {"@Use your mouse", "マウスを使おう"},
                {"@Reach the goal but don't forget the checkpoints", "チェックポイントを§通りながらゴールまで§たどり着こう"},
                {"@As soon as the lights turn  green, race to the finish as fast as you can!", "信号が緑になったら、できるだけ速くゴールを目指そう！"},
                {"@Congratulations on finishing the tutorial. Apart from your skills, you earned yourself a Cubegacha! Nah nevermind, take 5 Cubegachas. You can open them in the main menu. Have fun!", "チュートリアルの完了、おめでとう！§ゲームスキルに加えて、キューブガチャ券を獲得したよ。いやいや、怪しくないよ！５枚あるから、メインメニューで回していってね。楽しんで！"},
                {"@Use only SPACE to climb up faster", "スペースだけを押すと早く登れるよ"},
                {"@Turn your camera with the left and right arrow keys", "左と右の矢印キーで§カメラを回転"},
                {"@Arrow Keys", "矢印キー"},
                {"@Which do you prefer?", "どっちのカメラ操作が好き？"},
                {"@(Can be changed in OPTIONS later)", "（後でオプションから変えれるけどね）"},
                {"@(ENTER to continue)", "（ENTERキーで続ける）"},
                {"@Tilted Platform", "傾き足場"},
                {"@A basic tilted platform", "ごく普通の傾いた足場"},
                {"@Very useful to block paths and upright walls. But it can also be used to overcome difficult passages", "道を塞いだり、壁を建てるのにとても便利。また、難しい道を突破するためにもつかえちゃう。"},
                {"@A little bigger", "少しでかくなったよ"},
                {"@Still a little bigger", "もっとでかくなったよ"},
                {"@A little longer", "少し長くなったよ"},
                {"@Still a little longer", "もっと長くなったよ"},
                {"@Has a variable tilt", "こんな傾きもできるよ"},
                {"@Skill", "スキル"},
                {"@Select your skill", "スキルを選ぼう"},
                {"@Freeze", "フリーズ"},
                {"@Explode", "木端微塵"},
                {"@Close", "閉じる"},
                {"@In Queue...", "マッチング中..."},
                {"@Searching ", "検索中"},
                {"@Checkpoint missed", "チェックポイントを通ってないよ"},
                {"@Use 'Right Click' to look around", "右クリックで視点移動"},
                {"@All vs All", "個人戦"},
                {"@Team Race", "チーム戦"},
                {"@Votes", "投票済み"},
                {"@Hints enabled", "ヒント有効"},
                {"@Auto camera turn", "自動カメラ回転"},
                {"@That's great! You won't regret this, you have my word as developer of this cube game", "素晴らしい！このキューブゲームの開発者である私が保証するよ"},
                {"@Task", "タスク"},
                {"@Use arrow keys to move", "矢印キーで移動"},
                {"@Reset with R if you fall down", "落ちた時はRでリスポーン"},
                {"@Use SPACE to jump", "スペースでジャンプ"},
                {"@Use SPACE to climb fast", "スペースだけを押すと早く登れるよ"},
                {"@Turn your camera with A and D", "AキーとDキーでカメラを回転"},
                {"@Move forward", "前に進む"},
                {"@Move forward and then click on 'Build'. Then build some obstacles", "前に進んで、'Build'ボタンを押して障害物を置いてね"},
                {"@Great! Now press ESCAPE or the X-Button to return driving and test your obstacles", "いいね！ESCAPEキーかXボタンを押して、今置いたアイテムをためしてみよう！"},
                {"@Press ESCAPE to resume driving and finish the map", "ESCAPEキーを押して走行を続けて、マップをクリアしよう"},
                {"@Sorry to interrupt, but you mastered the tutorial. Congrats! Take your rewards, you can return here anytime", "突然だけど、チュートリアルをマスターしたんだ。おめでとう！報酬を受け取ってね。いつでもここに戻ることができるよ"},
                {"@Pl", "プレ"},
                {"@ay", "イ！"},
                {"@Tuto", "チュート"},
                {"@rial", "リアル！"},
                {"@(Click)", "（クリック）"},
                {"@Level", "レベル"},
                {"@Emotes", "エモート"},
                {"@Games Played", "ゲームプレイ回数"},
                {"@Rounds Played", "ラウンドプレイ回数"},
                {"@Rounds Won", "ラウンド勝利回数"},
                {"@Jumps", "ジャンプ回数"},
                {"@Buy Cube Pass", "キューブパスを買う"},
                {"@Driven Distance", "走行距離"},
                {"@Stats", "実績"},
                {"@Gameplay", "ゲーム設定"},
                {"@Cube pass", "キューブパス"},
                {"@Games Won", "ゲーム勝利回数"},
                {"@Cube Pass active!", "キューブパスが有効！"},
                {"@Cube Pass needed to unlock", "キューブパスをアンロックしてね"},
                {"@Cube Pass", "キューブパス"},
                {"@ obstacle credits", " アイテムコイン"},
                {"@Last day", "最終日"},
                {"@ days remaining", " 日残ってるよ"},
                {"@Horn received", "ホーンを入手"},
                {"@experience points", "経験値"},
                {"@Skin received", "スキンを入手"},
                {"@ obstacle credits for ", " アイテムコイン："},
                {"@test horn", "ホーンをためす"},
                {"@Players in queue: ", "待機プレイヤー数: "},
                {"@Servers are offline", "サーバーはオフライン中"},
                {"@Players online: ", "オンラインの§プレイヤー: "},
                {"@All servers seem to be full", "全部のサーバーがいっぱいみたい"},
                {"@Mouse camera turn", "マウスでカメラを操作する"},
                {"@Arrow keys", "矢印キー"},
                {"@Mouse", "マウス"},
                {"@Sounds", "効果音"},
                {"@Main volume", "メインボリューム"},
                {"@Music volume", "BGM"},
                {"@Private game code", "秘密のロビーコード"},
                {"@Language", "言語"},
                {"@Ingame name", "ゲーム内の名前"},
                {"@Support Cube Racer 2", "CubeRacer2をサポート"},
                {"@Sensitivity", "マウス感度"},
                {"@You've unlocked everything. Give the devs some time to make more skins and horns", "すべてのロックを解除したんだね。スキンやホーンがもっと欲しいなら、開発者にもっと時間を与えてね"},
                {"@Server version is different. Try to update your game", "サーバーのバージョンが違うみたい...ゲームをアップデートしてね"},
                {"@We encourage you to join our discord if you like to follow the development of the game. Since we're just in alpha, and we would love to hear your feedback, it'll helps us out a whole lot!", "もしあなたがこのゲームの開発の様子を見るのが好きなら、私たちのディスコードに参加することをお勧めします。私たちはまだアルファ版なので、あなたのフィードバックを楽しみにしています！"},
                {"@Servers offline", "サーバーはオフライン中"},
                {"@Customize", "カスタマイズ"},
                {"@Quality", "クオリティ"},
                {"@Enter your name", "名前を入力してね"},
                {"@Resolution", "解像度"},
                {"@Coming soon", "Coming soon"},
                {"@If you want to support the games development and servers, you can purchase the monthly Cubepass with extra nice skins and horns", "ゲームの開発やサーバーをサポートしたい場合は、素敵なスキンやホーンが追加された月額のCubepassを購入することができるよ。ぜひ買ってね！"},
                {"@Highlight cannot be shown due to not having recorded that specific round. We'll fix this maybe some day, till then, just wait some seconds.", "このラウンドを録画していないので、ハイライトを表示できなかったよ。いつか修正するので、それまで待っててね"},
                {"@Skill boxes", "スキルボックス"},
                {"@Patchnotes", "パッチノート"},
                {"@Gamemode settings", "ゲームモード設定"},
                {"@Map", "マップ"},
                {"@Team race", "チーム戦"},
                {"@Skills", "スキル"},
                {"@Rapid mode", "爆速建築モード"},
                {"@Invite friends", "フレンドを招待"},
                {"@World record", "世界の最速記録"},
                {"@Current", "今のタイム"},
                {"@Your best time: ", "ベストタイム"},
                {"@Your best", "あなたの最速記録"},
                {"@Rewards are dropped, when weekly challenge ends", "ウィークリー期間が終わったら§報酬がもらえるよ"},
                {"@Main Menu", "メインメニュー"},
                {"@Start challenge", "チャレンジを始める"},
                {"@All players", "全世界"},
                {"@Friends", "フレンドのみ"},
                {"@Failed to load current challenge. Please return to main menu", "チャレンジの読み込みに失敗しました。メインメニューにお戻りください"},
                {"@Menu", "メニュー"},
                {"@Boost", "ブースト"},
                {"@Save", "セーブ"},
                {"@Free", "自由視点"},
                {"@Round", "ラウンド"},
                {"@Which do you prefer? (Can be changed in options later)", "どっちのカメラ操作が好き？§（後でオプションから変えれるけどね）"},
                {"@Build this wall obstacle onto the track", "壁の障害物を§コース上に作る"},
                {"@Want to play only with your friends? Create a custom lobby, and enter a secret lobby code, which only your friends know", "友達とだけ遊びたい？カスタムロビーを作成して、フレンドだけが知っている秘密のロビーコードを入力してね"},
                {"@No time set", "まだタイムがないよ"},
                {"@Special obstacle", "ボーナス§アイテム"},
                {"@Wet cubes can not jump anymore. They are soaked with salty water.", "濡れたキューブはもう跳べないよ。水でおぼれちゃった。あーあ"},
                {"@Sometimes the plants around you can help you overcoming the obstacles. But sometimes they kill you.", "周囲の植物が障害を突破する手助けをしてくれることもある。でも、時にはあなたに牙をむくかもね"},
                {"@Never forget, that Cubes cannot jump from sand blocks or if they are wet from sea water!", "キューブは砂のブロックでジャンプできないし、水で濡れてもジャンプできないことを忘れないでね"},
                {"@If you hold 'jump' only and let go of the forward-key during climbing a wall, you'll go much faster!", "壁を登るときに前進キーを離して「ジャンプ」のみを押すと、より速く登ることができるよ"},
                {"@Is the map too difficult? Make it easier with some walls and canons ;)", "マップが難しすぎる？壁やキャノンで簡単にしちゃおう( -ᴗ-)ﾆﾔｯ"},
                {"@You are not fast enough? You can also gain points by height in goal, killed cubes and helpful buildings!", "他の人より遅くて困ってますか？ゴールの高さ、キューブをキルした数、他のキューブを助ける建物でもポイントを獲得することもできるよ"},
                {"@You are so great in this game so I won't give you a tip this time...", "あなたはこのゲームがとても上手いので、今回はtipsはあげないよ..."},
                {"@Impossible? Maybe there is something hidden behind you or offroads.", "無理ゲー？もしかしたらあなたの後ろに何か隠れているかもしれないし、オフロードに何かあるかもね"},
                {"@Want to get some cool stuff? Play some games and you will get new obstacles and skins!", "クールなアイテムを手に入れたい？マッチをプレイして、新しいアイテムやスキンを手に入れよう!"},
                {"@If you don't find the right way maybe follow the trails of the other players.", "もし、道がわからなくなったら、他のキューブの軌跡をたどってみるといいかも"},
                {"@I am just a cube I would say stay away from any kind of spikes.", "私はただのキューブだよ。どんなトゲトゲも近づかないでくれと言いたいね"},
                {"@I heared the cube pass contains some nice stuff, especially this month!", "聞いちゃったんだけど、今月のキューブパスには特にいいものが入っているそうだね"},
                {"@You can unlock cool stuff by beating the weekly challenge!", "ウィークリーチャレンジで良い成績を残すと、クールなアイテムをアンロックできるよ"},
                {"@Memorize the sound of portals and canons!", "ポータルやキャノンの音を覚えておいてね"},
                {"@Use the W, A, S & D  keys to move", "W、A、S、Dキーで移動できるよ"},
                {"@Our servers are burning. More players are playing Cube Racer 2, than we every anticipated, which is insane. We're ordering more servers right now. Stay with us :)", "サーバーが爆発しそうです！Cube Racer 2をプレイしているプレイヤーは予想以上に多く、正気の沙汰とは思えないほどです。今、サーバーの増設を発注しているところです。ご期待ください"},
                {"@Rank:", "順位"},
                {"@Retry", "リトライ"},
                {"@Silver time", "シルバータイム"},
                {"@Sapphire time", "サファイアタイム"},
                {"@Whishlist now", "ウィッシュリストに追加！"},
                {"@Settings:", "設定:"},
                {"@Game Found!", "マッチング完了！"},
                {"@We have a steam release date!", "配信日はこちら！"},
                {"@Save the date and whishlist on steam!", "ウィッシュリストに追加するのを§忘れないで！"},
                {"@Normal Wall", "ごく普通の壁"},
                {"@A basic wall", "壁界における基本のキ"},
                {"@Can easily block the way and serve as a blocking obstacle. But can be used to climb up high at the same time", "簡単に道を塞ぐことができて、通行阻止の障害物として機能するよ。また、同時に高いところに登るために使用することもできちゃう。"},
                {"@bigger", "でかくなったよ"},
                {"@even bigger", "もっとでかくなったよ"},
                {"@the biggest", "こいつが一番でかい"},
                {"@Free scaleable wall", "大きさが自由自在"},
                {"@a thicker wall", "太めの壁"},
                {"@a even thicker wall", "結構太い壁"},
                {"@Gap Wall", "穴あき壁"},
                {"@A wall with gaps in between", "隙間の空いた壁"},
                {"@Is very useful to block paths, but with the possibility to jump through the gaps inbetween", "道を塞ぐのにとても便利だし、その隙間から飛び出すこともできちゃう。"},
                {"@tunnel gap", "トンネル開通"},
                {"@Big tunnel gap", "巨大トンネル開通"},
                {"@Block", "ブロック"},
                {"@A simple block", "何の変哲もないブロック"},
                {"@Very effective to block boosters or canons. Also can be placed as a helpfull jumping platform to overcam difficult passages", "ブースターやキャノンの妨害に効果的。また、難関を突破するためのジャンプ台としても有効だよ。"},
                {"@A smaller block", "小さくなっちゃった"},
                {"@A even smaller block", "もっと小さくなっちゃった"},
                {"@Is this still a block?", "これはもはやブロックなのか？"},
                {"@A block with crazy expansions", "ブロックがイかれちまった"},
                {"@A block with crazy expansions. Some deadly", "ブロックがイかれちまった。ちょっと牙もむいちゃう"},
                {"@A block with crazy expansions. All deadly", "ブロックがイかれちまった。殺意マシマシニンニクカラメ"},
                {"@Sieve", "隙間壁"},
                {"@A cube sieve", "キューブ用の隙間が空いた壁"},
                {"@Similar to the Gap Wall, the small holes in this obstacle require players to steer precisely to pass. They also focus the action on a smaller exit area", "穴あき壁と同じで穴が開いているけど、キューブ用で小さいから正確な操縦が要求される障害物だよ。操作は慎重にね。"},
                {"@Long Dong", "ロングロング棒"},
                {"@A long flat obstacle", "長くてまっすぐな障害物"},
                {"@Seems unspectacular, but due to its long length it can be used to build bridges, high towers or even additional paths around the map", "一見地味だけど長さがあるので、橋や高い塔を作ったりマップのいたるところに道を作ったりするのにつかえるよ。"},
                {"@Make him longer", "長くしちゃった"},
                {"@Make him bigger", "太くしちゃった"},
                {"@Waves", "ウェーブ"},
                {"@Wave-formed planes", "波のような形状の障害物"},
                {"@Useful all-roundes to either block the way, or build tricky bridges over the map", "道を塞いだり、マップ上にトリッキーな橋をかけたりするのに便利なオールラウンダー。"},
                {"@Radio", "ラジオ"},
                {"@A music playing radio", "音楽が流れているラジオ"},
                {"@Plays the most awesome horn-mixes of all existing centuries. Also offers different perks, when evolved", "現存するラジオの中で、歴史上で最も素晴らしいホーンミックスを奏でる。進化させるとさまざまな特典があるかも？"},
                {"@New Songs new power", "新しい曲と新たな力"},
                {"@Glass Wall", "ガラス壁"},
                {"@A transparent object for funny troll actions", "何も知らないキューブの滑稽な様子を楽しむための透明な壁。"},
                {"@Moving Platform", "移動足場"},
                {"@A moving platform", "よく見る移動する足場"},
                {"@Very useful to make other objects move", "他のオブジェクトを動かすのにとても便利だね。"},
                {"@Rotates faster", "ちょっと速く回ってるかも"},
                {"@Rotates even faster", "いつもより多く回しています！"},
                {"@Moves from side to side", "左右に移動するよ"},
                {"@Moves from side to side faster", "反復横跳び県大会３位"},
                {"@Windmill", "風車"},
                {"@A rotating Windmill", "回る風車"},
                {"@Can easily block the way and make it difficult to overcome. Also it pushes players into the sky, when they're hit by the rotating arms too hard", "回転する羽に強く当たると、キューブを上空に吹っ飛ばすよ。道を塞ぎやすから、コースが難しくなり過ぎちゃうかもね。"},
                {"@Longer wings", "羽が伸びたよ"},
                {"@Even longer wings", "この羽は成長期みたい"},
                {"@Thicker windmill", "分厚い風車"},
                {"@Even thicker windmill", "もっと分厚い風車"},
                {"@A faster windmill", "速くなったよ"},
                {"@More faster windmill", "もっと速くなったよ"},
                {"@The fastest windmill", "もう目で追えないね"},
                {"@Spinner windmill", "クルクル回る板"},
                {"@Spinner windmill a bit bigger", "ちょっとでかくなった回る板"},
                {"@Spinner windmill bigger", "でかくなった回る板"},
                {"@Spinner windmill even bigger", "もっとでかくなった回る板"},
                {"@Moving Wall", "移動壁"},
                {"@A wall which moves from side to side", "左右に動く壁"},
                {"@Blocks the way, but since it moves around all the time, it can be hard to guess the correct gap to drive through", "道を塞いでるし常に移動しているので、正しい隙間を推測して走り抜けるのは難しいよね。"},
                {"@Moves faster", "速くなったよ"},
                {"@Moves even faster", "もっと速くなったよ"},
                {"@Doubled wall", "２枚の壁"},
                {"@Doubled wall a bit bigger", "２枚の壁がちょっとでかくなったよ"},
                {"@Doubled wall even bigger", "２枚の壁がもっとでかくなったよ"},
                {"@Quadrupled moving wall", "４枚の壁"},
                {"@Sponner", "スピナー"},
                {"@A Sponner to kick you away", "近づくものを蹴散らすスピナー"},
                {"@Blasts you away hard", "触れたら最後。はるか彼方へ。"},
                {"@Bumper Plate", "バンパープレート"},
                {"@Cubes randomly bumping out of a huge wall", "壁からキューブがランダムに飛び出てきて、不運なキューブを吹っ飛ばす。"},
                {"@Wrecking Ball", "レッキングボール"},
                {"@A Wrecking Ball", "一家に一台レッキングボール"},
                {"@Miley Circus", "触れたものをはるか彼方へ吹っ飛ばすボール。彼のシマを通るときはご機嫌を伺いながら通ろうね。"},
                {"@A golden Wrecking Ball with some more power", "金色に進化したレッキングボールは、さらに強大な力を手に入れてしまいました..."},
                {"@Duster", "ダスター"},
                {"@This Dust spitting machine makes it difficult keeping a clear view on the racetrack", "粉塵をところかまわず振りまいてレース場の視界を悪くしちゃうよ。地面が見えないね。あーあ。"},
                {"@Spits dust to the side", "粉塵は横にも出るよ"},
                {"@Spikes", "スパイク"},
                {"@Deadly Spikes", "トゲトゲのスパイク"},
                {"@Kills players when they hit the spikes. But also leaves small gaps in between the spikes, where it can be possible to jump onto", "見てわかる通り、トゲに当たるとこっぱみじんになるよ。でもよく見て！実はトゲの隙間はキューブが通れる幅になってるみたいだね。くれぐれも慎重にね。"},
                {"@Bigger spikefield", "でかいサイズになったよ"},
                {"@Even bigger spikefield", "もっとでかいサイズになったよ"},
                {"@Even much bigger spilefield", "地球より大きいかもね"},
                {"@Death Grid", "デスグリッド"},
                {"@A deadly obstacle", "殺意の塊の障害物"},
                {"@Kills on touch, as simple as that", "触れたら殺す、それだけでいい。それだけでいいんだ。"},
                {"@A little bit bigger", "ちょっとでかくなったよ"},
                {"@4 Square Deathgrid", "４つに分身"},
                {"@4 Square Deathgrid bigger", "４つの分身がでかくなったよ"},
                {"@9 Square Deathgrid", "９つになっちゃった"},
                {"@Special formed death grid", "スペシャルな形"},
                {"@Deadly Rotator", "トゲトゲ回転"},
                {"@A deadly spinning rotator", "回転するトゲ"},
                {"@Has rotating deadly spikes, which kill on touch. But the side of the rotator can be used to jump onto, when used with care", "触れると死んでしまうトゲがクルクル回っているよ。でも回転体の側面はトゲがないから、注意深く使えば飛び乗ることができるんだ。"},
                {"@A longer rotator", "長くなっちゃった"},
                {"@A loooonger rotator", "ながーーーーーい！"},
                {"@An even bigger rotator", "もっとでかくなっちゃった"},
                {"@A more complex rotator", "ちょっと複雑なトゲトゲ"},
                {"@An even more complex rotator", "もっと複雑なトゲトゲ"},
                {"@Hammer", "ハンマー"},
                {"@A deadly, smashin hammer", "破壊力のあるハンマー"},
                {"@Smashes onto the ground all the time, and kills everything it hits", "狂ったように地面を叩いてつぶす。容赦はしない。"},
                {"@Hitting on one spot with a huge area", "叩く面積が広くなって一点集中"},
                {"@Hits from side to side", "左右交互に叩くよ"},
                {"@Rail Rotator", "トゲトゲレール"},
                {"@A deadly, moving rotator", "レールに沿って動くトゲトゲ"},
                {"@Moves from left to right all the time, and kills everything that comes in its way. The rails on the sides could although still be used to jump, if used with care", "左から右へ往復し、トゲトゲが通る道のすべてを排除する。でも、気を付ければ横のレールは足場になるよ。"},
                {"@A wider rotator", "広くなっちゃった"},
                {"@An even wider rotator", "さらに広くなっちゃった"},
                {"@Rotating around the rail", "レールの周りを周るよ"},
                {"@Saw", "丸ノコ"},
                {"@A deadly, moving saw", "動く丸ノコ"},
                {"@Saws from left to right, and kills everything it touches", "左から右へ移動して、触れたものを全てノコギリで切り裂くよ。"},
                {"@This saw drives faster from place to place", "速くなっちゃった"},
                {"@A bigger saw blade", "でかくなっちゃった"},
                {"@This saw drives in a crazy pattern", "イカれたパターンを習得したよ"},
                {"@This saw is even deadly on the blade", "さらに殺意マシマシ"},
                {"@Swinging Axe", "スイングアックス"},
                {"@A deadly, swinging axe", "揺れる斧"},
                {"@Kills all cubes that it hits while swinging", "スイング中に当たったキューブを全て粉々にする"},
                {"@Deadly, swinging and rotating axe", "斧が回転しちゃうよ"},
                {"@Deadly Spinner", "トゲスピナー"},
                {"@A deadly spinner", "トゲのついたスピナー"},
                {"@Spins and can be quite hard to get by", "このスピナーが回転すると、コースは大騒ぎになります"},
                {"@A thicker rotator", "トゲ、増やしておきましたよ"},
                {"@A bigger rotator", "トゲ、大きくしておきましたよ"},
                {"@Button Trap", "ボタントラップ"},
                {"@A deadly spike trap", "隠しトラップ"},
                {"@Is activated by pressing the button", "ボタンを押すと作動する。"},
                {"@A bigger button, that can be hidden underground", "ボタンが押しやすくなったよ"},
                {"@Bigger button, bigger trap", "ボタンもでかいしトゲもでかい"},
                {"@Bigger, bigger, bigger", "全てが大きくなって新登場！"},
                {"@The trap snaps, if a player jumps over it", "飛び越えるとトゲが出てくるよ"},
                {"@Booster", "ブースター"},
                {"@A boosting area", "触れたらブーストするエリア"},
                {"@When entering the boosting particles, the player is boosted strongly into the given direction. Great for gaining an advantage over the other players", "ブーストエリアに入ると、オーラが流れる方向にキューブを吹っ飛ばすよ。ブーストで他のプレイヤーに差を付けろ！"},
                {"@A stronger boost", "ブーストが強化！"},
                {"@A bigger boost field", "エリアが広くて使いやすい！"},
                {"@Wind", "ウィンド"},
                {"@Wind in a box", "箱詰めされた風"},
                {"@When entering the area, the player is boosted lightly into the given direction. Can up the difficulty some more around other obstacles", "エリアに入ると、キューブはオーラが流れる方向へ軽くブーストされるよ。他の障害物の周辺では、難易度を上げるのにひとやくかうかもね"},
                {"@A stronger wind", "もはや暴風だね"},
                {"@Jumppad", "ジャンプパッド"},
                {"@A Jumppad", "どこに出しても恥ずかしくないジャンプパッド"},
                {"@Works like a trampoline. The harder drop down on it, the harder it will boost you up again", "わかりやすく言うとトランポリンだね。高いところから落ちるほど高く吹っ飛ぶよ。"},
                {"@Stronger jump power", "ジャンプ力が上がったよ"},
                {"@Bigger jump field", "大きくなって踏みやすい！"},
                {"@Canon", "キャノン"},
                {"@A boosting canon", "ぶっとぶ大砲"},
                {"@The canon can shoot players precisely to a given target. Very useful to shoot over difficult obstacles or gaps", "ここからあそこまでキューブを正確に飛ばすことができるよ。針の穴を通すようなショットを決めちゃおう。"},
                {"@Stronger Canon", "飛距離が伸びたよ"},
                {"@Even stronger canon", "もっと飛んじゃうよ"},
                {"@SUPER STRONG CANON!", "地球の裏側まであなたを飛ばします"},
                {"@This canon has a bigger opening", "入口が広くなって入りやすくなったよ"},
                {"@Portal", "ポータル"},
                {"@A portal", "どこかで見たような気がするポータル"},
                {"@Teleports a player to the closest other portal on the map. Very effective to create new paths, but watch out, that it always teleports to the nearest other portal, no matter which player built it", "マップ上で最も近い他のポータルにキューブをテレポートさせる。新しい道を作るのにとても便利だけど、いつも一番近いポータルにテレポートすることに注意が必要だよ。"},
                {"@Bigger portal", "でっかい出入口"},
                {"@Non Jump", "ジャンプ禁止§パネル"},
                {"@A non-jump surface", "触れたらジャンプできないパネル"},
                {"@This simple panel slows players down and cannot be jumped off. When touching it, you cannot jump", "このシンプルなパネルはキューブの速度を遅くするんだ。触れている時はジャンプはできなくなっちゃうよ。"},
                {"@Bigger field", "でかくなっちゃった"},
                {"@Extendable field", "大きさを自由に決められるよ"},
                {"@Slime Block", "スライムブロック"},
                {"@A slimed area", "スライムで満たされたエリア"},
                {"@Slows down players that go inside a lot", "中に入ったキューブの動きを鈍らせる"},
                {"@Bigger slimeblock", "でかいサイズになったよ"},
                {"@Super big slimeblock", "全てを飲み込むスライムブロック"},
                {"@Stronger slime effect", "洗濯のり倍増！"},
                {"@Super strong slime effect", "粘着力最強スライム"},
                {"@Black Hole", "ブラックホール"},
                {"@Is as deadly as it seems and pulls all players in, that are close enough", "みなさんご存じブラックホール。近くにいるすべてのキューブを吸い込んでこの世から消し去るよ。"},
                {"@Doesn't kill on touch. Just pulls you through", "触れても大丈夫だよ！ちょっと吸い込むだけ！"},
                {"@Pipe Straight", "直線パイプ"},
                {"@A pipe", "ただのパイプ"},
                {"@Can be used to build pipe systems, that funnel players though every object on the map", "パイプシステムを構築しよう！マップ上のあらゆるオブジェクトを無視できるよ。どんなトゲトゲでもね。"},
                {"@More Succ", "速度アップ！"},
                {"@Pipe Angle", "コーナーパイプ"},
                {"@A 90° pipe", "90°のパイプ"},
                {"@Pipe around the corner", "パイプの曲がり角に使える。"},
                {"@Funnel", "ファンネル"},
                {"@A cube boosting funnel. Either enter it from one ot from the other side...", "キューブを加速するファンネル。上から入るか、横から入るか...。"},
                {"@This funnel is bigger", "でかくなったよ"},
                {"@That's the biggest funnel on the market", "地球で一番でかい！"},
                {"@Magnet", "マグネット"},
                {"@A magnet, pulling all cubes to the two poles", "どこにでもある磁石。２本の棒でキューブを引っ張るよ。"},
                {"@Magnet switches on and off", "ON/OFFを繰り返すよ"},
                {"@Magnet switches on and off randomly", "ランダムにON/OFFを繰り返すよ"},
                {"@Magnet pushes instead of pull", "引っ張らないで逆に押しちゃう！"},
                {"@Magnet switches between push and pull", "押し引きを繰り返すよ"},
                {"@Magnet switches between push and pull randomly", "ランダムに押し引きを繰り返すよ"},
                {"@Kill log enabled", "キルログ有効"},
                {"@Your time:", "今回のタイム"},
                {"@and", "と"},
                {"@On", "On"},
                {"@Helpful", "お助け"},
                {"@Deadly", "お邪魔"},
                {"@Place", "順位"},
                {"@Height", "高さ"},
                {"@Off", "Off"},
                {"@Exp", "Exp"},
                {"@OK", "OK"},
                {"@Silver reward:", "シルバー報酬"},
                {"@Sapphire reward:", "サファイア報酬"},
                {"@You've reached sapphire!", "サファイアタイム達成！"},
                {"@You've reached silver!", "シルバータイム達成！"},
                {"@Rank: 1 / 64523", "ランク："},
                {"@Collect rewards", "報酬を受け取る"},
                {"@Weekly challenge completed!", "ウィークリーチャレンジ完了！"},
                {"@XP", "XP"},
                {"@Rewards", "報酬"},
                {"@High", "高"},
                {"@Medium", "中"},
                {"@Low", "低"},
                {"@FPS cap", "FPS上限"},
                {"@Translations by:", "翻訳協力"},
                {"@Supported by:", "サポートメンバー"},
                {"@Obstacle Exp Points", "アイテム経験値"},
                {"@Emote", "エモート"},
                {"@Emote (click me)", "エモート§（クリック）"},
                {"@New!", "New!"},
                {"@Purchase aborted", "購入が中止されました"},
                {"@Waiting for purchase, please wait... (This may take a couple of seconds)", "購入待機中...しばらくお待ちください...（数秒かかるかもしれません）"},
                {"@Sucess! Cube Pass was activated", "やった！キューブパスを手に入れたぞ！"},
                {"@Mouse Sensitivity", "マウス感度"},
                {"@Mouse Movement", "マウス移動"},
                {"@(Press Button)", "（ボタンを押してね）"},
                {"@Quicksave your current position at any time and reset to it by pressing the <Reset Start> Key", "今の自分の場所を保存する。§<Reset Start>キーを押すと、自由にその場所に戻れるよ。"},
                {"@Speed your cube up to ludicrous velocities for a few seconds", "数秒間バカげた速度に加速する。"},
                {"@You initiate self destruction, and with your own cube exploding, you take with you all obstacles near you", "自爆して、近くの障害物を破壊する。§もちろんキューブもね。"},
                {"@Freezes other nearby players for 3 seconds, so they can't move", "３秒間自分の周りに吹雪を発生させ、周りのキューブを動けなくする。"},
                {"@Loading...", "読み込み中..."},
                {"@Build the shown obstacles on the racetrack", "レース上にハイライトされているアイテムを置いてみよう"},
                {"@Hold only SPACE to climb walls faster", "スペースキーだけを§長押しすると§早く登れるよ"},
                {"@cubes can not jump offroad", "オフロードではジャンプできないよ"},
                {"@coins", "コイン"},
                {"@Settings", "設定"},
                {"@Do you want to buy this obstacle for", "このアイテムを買う？§必要コイン："},
                {"@?", " "},
            };
            }

            // Returns the shared instance, whether it was just built or stored by an earlier call.
            // A caller that edits it changes what all later readers get.
            return cachedTranslation;
        }
    }

    /// <summary>
    /// Writes a translator template to path. It gets a three-line block for every key in
    /// Translations: the key without @, then the caller's translation for that key or the
    /// placeholder "[Translation]", then a blank line. alreadyTranslated must be non-null and keyed
    /// by the full @-prefixed key, or ContainsKey fails or never matches. The Japanese values in
    /// this table are never written; only entries from alreadyTranslated are.
    /// </summary>
    public void WriteOutFile(string path, Dictionary<string, string> alreadyTranslated)
    {
        // Holds every output line in order. Its final size is three times the number of entries in
        // Translations.
        List<string> lines2 = new List<string>();
        // Reading Translations here builds the table if nothing has read it yet. Blocks come out
        // in the dictionary's enumeration order.
        foreach (KeyValuePair<string, string> entry in Translations)
        {
            // Replace removes every @ in the key, not just the first one. For example, "@Yes
            // please!" is written as "Yes please!".
            lines2.Add(entry.Key.Replace("@", ""));
            // The lookup uses the original key with @ still in it. A caller dictionary keyed by
            // the stripped text never matches, and every entry falls through to the placeholder.
            if (alreadyTranslated.ContainsKey(entry.Key))
            {
                // Copies the caller's text as it is. If that text contains line breaks, it adds
                // extra lines, and the block no longer has exactly three lines.
                lines2.Add(alreadyTranslated[entry.Key]);
            }
            else
            {
                // Marks an entry with no supplied translation. For example, "@Back" missing from
                // alreadyTranslated produces the lines "Back", "[Translation]" and "".
                lines2.Add("[Translation]");
            }
            // The blank line separates one block from the next, so a reader can split the file on
            // empty lines.
            lines2.Add("");
        }

        // File.WriteAllLines creates the file or overwrites an existing one, and ends every line,
        // including the last, with a newline. Its default encoding is UTF-8 without a byte order
        // mark, so the Japanese text is kept.
        File.WriteAllLines(path, lines2.ToArray());
    }


    /// <summary>
    /// Writes to path every distinct character that appears in any key or value, each once, in the
    /// order first met. This covers the @ and spaces from the keys as well as the Japanese text.
    /// The file has no separators, only the characters run together.
    /// </summary>
    public void WriteOutAllChars(string path)
    {
        // Keeps the characters in first-seen order. List.Contains is a linear scan, so the time to
        // build the list grows with entries times distinct characters.
        List<string> characters = new List<string>();
        // Reading Translations here builds the table if needed. Each entry adds its key's
        // characters first and then its value's, which sets the output order.
        foreach (KeyValuePair<string, string> entry in Translations)
        {
            // Steps through UTF-16 code units, not full characters. A character outside the Basic
            // Multilingual Plane would be split into two separate surrogate halves.
            for (int c = 0; c < entry.Key.Length; c++)
            {
                // Wraps one code unit as a one-character string, so comparing strings here is the
                // same as comparing single chars.
                string addchar = entry.Key.Substring(c, 1);
                // Skips characters already collected. Tracing it, "@Yes" then "うん" add @, Y, e, s,
                // う, ん. The next entry, "@No" then "いいえ", adds only N, o, い, え, because the @ and
                // the second い are already in the list.
                if (!characters.Contains(addchar))
                    characters.Add(addchar);
            }
            // Gives values the same treatment as keys. Full-width and half-width forms of a
            // character are different code units, and both are kept.
            for (int c = 0; c < entry.Value.Length; c++)
            {
                string addchar = entry.Value.Substring(c, 1);
                if (!characters.Contains(addchar))
                    characters.Add(addchar);
            }
        }

        // Starts from the empty string, so with no entries the file is written empty.
        string allchars = "";
        // Joins the characters in the same first-seen order in which they were collected.
        for (int i = 0; i < characters.Count; i++)
        {
            // Each += makes a new string that copies everything so far. For n characters the
            // copying work grows roughly with n squared.
            allchars += characters[i];
        }

        // File.WriteAllText creates the file or overwrites an existing one, writing the string as
        // UTF-8 without a byte order mark and adding no trailing newline.
        File.WriteAllText(path, allchars);
    }
}
