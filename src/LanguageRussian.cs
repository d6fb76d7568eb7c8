/*
 * Supplies Russian for the GenLanguage system: its name, its system language, an override font
 * loaded from Resources, and a table from '@'-prefixed English text to Russian text. The font and
 * the table are each built on first access and kept in fields for later calls.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LanguageRussian : GenLanguage
{

    /// <summary>
    /// Cached font; stays null until OverrideFontAsset is first read.
    /// </summary>
    private TMP_FontAsset fontAsset;
    public override string LanguageName => "Russian";
    public override SystemLanguage SystemLanguage => SystemLanguage.Russian;
    public override TMP_FontAsset OverrideFontAsset {
        get {
            // If the resource is not found, Resources.Load returns null, so each later read tries
            // the load again.
            if(fontAsset == null)
                fontAsset = Resources.Load<TMP_FontAsset>("Localization/Fonts/Roboto-Bold SDF 1");
            return fontAsset;
        }
    }

    /// <summary>
    /// Built once on the first read of Translations; the same dictionary instance is returned
    /// afterwards, so changes a caller makes to it persist.
    /// </summary>
    Dictionary<string, string> cachedTranslation;
    public override Dictionary<string, string> Translations {
        get {
            // Keys use the default case-sensitive comparer, so "@Arrow Keys" and "@Arrow keys" are
            // separate entries. A duplicate key would make the collection initializer throw on
            // this read and leave the cache null. Leading and trailing spaces, as in "@Round ",
            // are part of both key and value and must match exactly. Some entries translate word
            // pieces such as "@Pl" and "@ay", each on its own.
            if(cachedTranslation == null) {
                cachedTranslation = new Dictionary<string, string>() {
                    { "@Would you like to hop right into the tutorial? (Real gamers do so)", "Хотели бы вы сразу перейти к обучению? (Так поступают настоящие геймеры" },
                    { "@No, I really, really don't want to, but I appreciate the offer and will check out the tutorial some time later perhaps.", "Нет, я действительно не хочу, но я ценю предложение и возможно позже ознакомлюсь с руководством." },
                    { "@Yes please!", "Да, пожалуйста!" },
                    { "@Understandable, have a great day!", "Понятно, удачного дня!" },
                    { "@Options", "Настройки" },
                    { "@Upgrade", "Улучшения" },
                    { "@Back", "Назад" },
                    { "@Buy", "Купить" },
                    { "@Yes", "Да" },
                    { "@No", "Нет" },
                    { "@Do you want to unlock this obstacle?", "Вы хотите разблокировать это препятствие?" },
                    { "@Not enough money", "Недостаточно средств" },
                    { "@Ingame cost: ", "Стоимость в игре: " },
                    { "@Cost: ", "Стоимость: " },
                    { "@This obstacle might be unlocked when you level up", "Это препятствие может разблокироваться после повышения уровня." },
                    { "@You have to buy the previous obstacle first", "Вы должны сначала купить предыдущее улучшение" },
                    { "@Exit Game", "Выйти из игры" },
                    { "@Tutorial Map", "Обучение" },
                    { "@Play", "Играть" },
                    { "@Splitscreen Players", "Игроки с разделенным экраном" },
                    { "@Splitscreen", "Разделенный экран" },
                    { "@No additional input devices found", "Дополнительных устройств ввода не найдено" },
                    { "@Local Game", "Локальная игра" },
                    { "@Start Queueing", "Начать поиск" },
                    { "@Leave lobby", "Покинуть лобби" },
                    { "@Create lobby", "Создать лобби" },
                    { "@Lobby", "Лобби" },
                    { "@Left Click to switch to mouse and keyboard", "Щелкните левой кнопкой мыши, чтобы переключиться на мышь и клавиатуру" },
                    { "@Press Both Shoulder buttons to switch to gamepad", "Нажмите обе боковые кнопки, чтобы переключиться на геймпад" },
                    { "@Horns", "Дудки" },
                    { "@Cancel", "Нетц" },
                    { "@Apply", "Применить" },
                    { "@Confirm", "Подтвердить" },
                    { "@Fullscreen", "Полный экран" },
                    { "@Player 1", "Игрок 1" },
                    { "@Player 2", "Игрок 2" },
                    { "@Player 3", "Игрок 3" },
                    { "@Player 4", "Игрок 4" },
                    { "@Profile Name", "Имя профиля" },
                    { "@Music", "Музыка" },
                    { "@Audio", "Аудио" },
                    { "@Display", "Экран" },
                    { "@Main Volume", "Общая громкость" },
                    { "@New Profile", "Новый профиль" },
                    { "@Next Map 0:", "Следующая карта 0:" },
                    { "@Results", "Результаты" },
                    { "@Scored the most race points", "Набрал наибольшее количество гоночных очков" },
                    { "@Highest in goal", "Наивысшее финиширование" },
                    { "@Built the most used obstacles", "Построил часто используемые кубиками препятствия" },
                    { "@Killed the most cubes", "Убил больше всего кубиков" },
                    { "@New obstacle unlocked:", "Открыто новое препятствие:" },
                    { "@New upgrade available", "Доступно новое улучшение" },
                    { "@Team Blue", "Команда синих" },
                    { "@Team Red", "Команда красных" },
                    { "@Team Green", "Команда зелёных" },
                    { "@Team Yellow", "Команда жёлтых" },
                    { "@Your team:", "Твоя команда:" },
                    { "@Credits: ", "Кредиты: " },
                    { "@No obstacles unlocked in this category", "В этой категории нет препятствий" },
                    { "@Reset Obstacle", "Сбросить ось" },
                    { "@Round ", "Раунд " },
                    { "@Ready", "Готов" },
                    { "@Build", "Строить" },
                    { "@Starting...", "Запуск..." },
                    { "@Start in: ", "Начало через: " },
                    { "@Controls", "Управление" },
                    { "@Exit", "Выход" },
                    { "@Upgrade Obstacles", "Улучшить препятствия" },
                    { "@Points Round ", "Очки на раунде " },
                    { "@Position", "Позиция" },
                    { "@Height in goal", "Наивысшее финиширование" },
                    { "@Helpfull Obstacles", "Полезные препятствия" },
                    { "@Deadly Obstacles", "Смертельные препятствия" },
                    { "@Time Left: ", "Оставшееся время " },
                    { "@Back to menu", "Назад в меню" },
                    { "@Surrender", "Сдаться" },
                    { "@Resume", "Продолжить" },
                    { "@Expand", "Подробнее" },
                    { "@Next", "Следующий" },
                    { "@Prev", "Предыдущий" },
                    { "@Spectating: ", "Наблюдение за: " },
                    { "@Vote next map 0:", "Проголосовало за следующую карту 0:" },
                    { "@ votes", " Голосов" },
                    { "@Build!", "Строить!" },
                    { "@Leave the Game?", "Вы действительно хотите выйти?" },
                    { "@Leave", "Да" },
                    { "@Hello and welcome to the bright world of Cube Racer. Control your cube with the W, A, S and D keys to roll forward", "Здравствуйте и добро пожаловать в яркий мир Cube Racer. Управляйте своим кубом с помощью клавиш W, A, S и D, чтобы катиться вперед" },
                    { "@Well done. Now use your skills to maneuver this path. If you fall down, reset yourself with R", "Отличная работа. Теперь используйте свои навыки, чтобы пройти по этому пути. Если вы упали, возродитесь с помощью R" },
                    { "@Nicely done! Maybe you already figured out, that you can jump using SPACE. Try this to proceed", "Отлично! Возможно, вы уже догадались, что прыгать можно с помощью ПРОБЕЛ. Прыгните чтобы продолжить" },
                    { "@Now try to climb up the walls. Hold down SPACE and only SPACE to move up faster", "Теперь попробуйте залезть по стене. Удерживайте ПРОБЕЛ и только ПРОБЕЛ, чтобы быстро двигаться вверх" },
                    { "@Awesome! See that turn ahead? Use left and right arrow keys to turn your camera to follow the path", "Потрясающе! Видите этот поворот спереди? Используйте клавиши со стрелками влево и вправо, чтобы повернуть камеру" },
                    { "@Perfect. Now your ready to race. But wait, there is more. But what is it...?", "Идеально. Теперь вы готовы к гонке. Но подождите, это еще не все. Но что это ...?" },
                    { "@... Oooh that's right. You can build obstacles. Let's try that out!", "... Ооо, верно. Вы можете строить препятствия. Давайте попробуем!" },
                    { "@Try to stick to the wall while jumping forward", "Прыгая вперед, старайтесь держаться стен" },
                    { "@Hit SPACE right before landing to do a longer jump", "Нажмите ПРОБЕЛ прямо перед приземлением, чтобы совершить более длинный прыжок." },
                    { "@Drive faster on a flat ground by quickly driving backwards for sticking on the ground", "На ровной поверхности вы двигаетесь быстрее, передвигайтесь аккуратнее, чтобы не застрять на земле." },
                    { "@Now try moving your camera with your mouse", "Теперь попробуйте повернуть камеру с помощью мыши" },
                    { "@Use your mouse", "Используйте вашу мышь" },
                    { "@Reach the goal but don't forget the checkpoints", "Достигните финиша, но не забывайте про контрольные точки!" },
                    { "@As soon as the lights turn  green, race to the finish as fast as you can!", "Как только загорится зеленый свет, беги к финишу как можно быстрее!" },
                    { "@Congratulations on finishing the tutorial. Apart from your skills, you earned yourself a Cubegacha! Nah nevermind, take 5 Cubegachas. You can open them in the main menu. Have fun!", "Поздравляем с окончанием обучения. Помимо ваших навыков, вы заработали себе кубегачу! Нет, забудьте, возьмите 5 кубегачей! Вы можете открыть их в главном меню. Повеселитесь!" },
                    { "@Use only SPACE to climb up faster", "Используйте только ПРОБЕЛ, чтобы подняться быстрее" },
                    { "@Turn your camera with the left and right arrow keys", "Поверните камеру с помощью клавиш со стрелками влево и вправо" },
                    { "@Arrow Keys", "Клавиши со стрелками" },
                    { "@Which do you prefer?", "Какой ты предпочитаешь?" },
                    { "@(Can be changed in OPTIONS later)", "(Может быть изменено в НАСТРОЙКАХ позже)" },
                    { "@(ENTER to continue)", "(ENTER, чтобы продолжить)" },
                    { "@Tilted Platform", "Наклонённая платформа" },
                    { "@A basic tilted platform", "Стандартная наклонённая платформа" },
                    { "@Very useful to block paths and upright walls. But it can also be used to overcome difficult passages.", "Очень полезно для блокирования пути и вертикальных стен. Но также его можно использовать для преодоления сложных преград." },
                    { "@A little bigger", "Немного больше" },
                    { "@Still a little bigger", "Намного больше " },
                    { "@A little longer", "Немного длиннее" },
                    { "@Still a little longer", "Более вытянутая" },
                    { "@Has a variable tilt", "Имеет переменный угол наклона" },
                    { "@Skill", "Навык" },
                    { "@Select your skill", "Выберите навык" },
                    { "@Freeze", "Заморозка" },
                    { "@Explode", "Взрыв" },
                    { "@Close", "Закрыть" },
                    { "@In Queue...", "В очереди..." },
                    { "@Searching ", "Поиск " },
                    { "@Checkpoint missed", "Контрольная точка пропущена" },
                    { "@Use 'Right Click' to look around", "Используйте \"ПКМ\", чтобы осмотреться" },
                    { "@All vs All", "Каждый сам за себя" },
                    { "@Team Race", "Командная гонка" },
                    { "@Votes", "Голоса" },
                    { "@Hints enabled", "Подсказки включены" },
                    { "@Auto camera turn", "Автоматический поворот камеры" },
                    { "@That's great! You won't regret this, you have my word as developer of this cube game", "Замечательно! Вы не пожалеете об этом, даю слово разработчика этой кубической игры." },
                    { "@Task", "Задача" },
                    { "@Use arrow keys to move", "Используйте клавиши со стрелками для перемещения" },
                    { "@Reset with R if you fall down", "Возрадитесь с помощью R, если вы упали" },
                    { "@Use SPACE to jump", "Используйте ПРОБЕЛ, чтобы прыгать" },
                    { "@Use SPACE to climb fast", "Используйте ПРОБЕЛ, чтобы быстро подняться" },
                    { "@Turn your camera with A and D", "Поверните камеру с помощью A и D" },
                    { "@Move forward", "Двигайтесь вперед" },
                    { "@Move forward and then click on 'Build'. Then build some obstacles", "Двигайтесь вперед и нажмите \"Строить\". Затем постройте препятствия" },
                    { "@Great! Now press ESCAPE or the X-Button to return driving and test your obstacles", "Отлично! Теперь нажмите ESCAPE или кнопку X, чтобы вернуться к гонке и проверить свои препятствия." },
                    { "@Press ESCAPE to resume driving and finish the map", "Нажмите ESCAPE, чтобы продолжить движение и закончить карту." },
                    { "@Sorry to interrupt, but you mastered the tutorial. Congrats! Take your rewards, you can return here anytime", "Извините, что прерываю, но вы освоили руководство. Поздравляю! Возьмите свои награды, вы можете вернуться сюда в любое время" },
                    { "@Pl", "Игр" },
                    { "@ay", "ать" },
                    { "@Tuto", "Обуч" },
                    { "@rial", "ение" },
                    { "@(Click)", "(Нажмите)" },
                    { "@Level", "Уровень" },
                    { "@Emotes", "Эмоции" },
                    { "@Games Played", "Игр сыграно" },
                    { "@Rounds Played", "Раундов cыграно" },
                    { "@Rounds Won", "Выигранных раундов" },
                    { "@Jumps", "Прыжков" },
                    { "@Buy Cube Pass", "Приобрести Cube Pass" },
                    { "@Driven Distance", "Пройденное расстояние" },
                    { "@Stats", "Статистика" },
                    { "@Gameplay", "Геймплей" },
                    { "@Cube pass", "Cube Pass" },
                    { "@Games Won", "Игр выиграно" },
                    { "@Cube Pass active!", "Cube Pass активен!" },
                    { "@Cube Pass needed to unlock", "Cube Pass, необходим для разблокировки" },
                    { "@Cube Pass", "Cube Pass" },
                    { "@ obstacle credits", " Кредиты за препятствия" },
                    { "@Last day", "Последний день" },
                    { "@ days remaining", " Дней осталось" },
                    { "@Horn received", "Дудка получен" },
                    { "@experience points", "Очки опыта" },
                    { "@Skin received", "Скин получен" },
                    { "@ obstacle credits for ", " Кредиты за препятствия для " },
                    { "@test horn", "Тестовая дудка" },
                    { "@Players in queue: ", "Игроки в очереди: " },
                    { "@Servers are offline", "Серверы вылючены" },
                    { "@Players online: ", "Кубики в сети: " },
                    { "@All servers seem to be full", "Кажется, что все серверы заполнены" },
                    { "@Mouse camera turn", "Управление камерой мышкой" },
                    { "@Arrow keys", "Клавиши со стрелками" },
                    { "@Mouse", "Мышь" },
                    { "@Sounds", "Звуки" },
                    { "@Main volume", "Общая громкость" },
                    { "@Music volume", "Громкость музыки" },
                    { "@Private game code", "Код приватной игры" },
                    { "@Language", "Язык" },
                    { "@Ingame name", "Имя в игре" },
                    { "@Support Cube Racer 2", "Поддержка Cube Racer 2" },
                    { "@Sensitivity", "Чувствительность" },
                    { "@You've unlocked everything. Give the devs some time to make more skins and horns", "Вы все разблокировали. Дайте разработчикам время сделать больше скинов и дудок" },
                    { "@Server version is different. Try to update your game", "Версия устарела, попробуй обновить свою игру" },
                    { "@We encourage you to join our discord if you like to follow the development of the game. Since we're just in alpha, and we would love to hear your feedback, it'll helps us out a whole lot!", "Мы предлагаем вам присоединиться к нашему серверу discord, если вы хотите следить за развитием игры. Поскольку мы только на стадии альфа-тестирования и будем рады услышать ваши отзывы, это нам очень поможет!" },
                    { "@Servers offline", "Сервера выключены" },
                    { "@Customize", "Кастомизация" },
                    { "@Quality", "Качество" },
                    { "@Enter your name", "Введите ваше имя" },
                    { "@Resolution", "Разрешение" },
                    { "@Coming soon", "В скором времени" },
                    { "@If you want to support the games development and servers, you can purchase the monthly Cubepass with extra nice skins and horns", "Если вы хотите поддержать разработку игры и серверов, вы можете приобрести ежемесячный Cubepass с дополнительными красивыми скинами и дудками." },
                    { "@Highlight cannot be shown due to not having recorded that specific round. We'll fix this maybe some day, till then, just wait some seconds.", "Момент не может быть показан, потому что не был записан этот раунд. Возможно мы исправим это когда-нибудь, а пока, просто подождите несколько секунд." }
                };
            }
            // Later reads skip the build and return the cached table.
            return cachedTranslation;
        }
    }
}
