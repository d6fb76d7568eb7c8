/*
 * Holds the German translations for the game's interface text as a lookup from English source text
 * to German text. Each key is the exact English string with a leading "@". The German value is
 * what is shown in its place. The table is built on the first read of Translations and kept in a
 * field, so later reads return the same dictionary without rebuilding it. WriteOutFile walks that
 * same table and writes a plain text file with three lines per entry: the English text, a
 * translation taken from a caller-supplied dictionary or a placeholder, and a blank separator
 * line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Supplies three things to the GenLanguage base: a display name, the matching Unity SystemLanguage
/// value, and the translation table. WriteOutFile is an extra public helper that is not part of
/// those overrides.
/// </summary>
public class LanguageGerman : GenLanguage
{
    // store translation locally, because ToolsclassT has to get the translation very often
    Dictionary<string, string> cachedTranslation = null;
    /// <summary>
    /// Returns a constant, so the name is the same on every call and never depends on the cached
    /// table having been built.
    /// </summary>
    public override string LanguageName
    {
        get
        {
            return "German";
        }
    }
    /// <summary>
    /// Maps this language to UnityEngine.SystemLanguage.German. Code that compares against Unity's
    /// reported system language can match on this value rather than on the LanguageName string.
    /// </summary>
    public override SystemLanguage SystemLanguage
    {
        get
        {
            return SystemLanguage.German;
        }
    }

    public override Dictionary<string, string> Translations
    {
        get
        {
            // The null check is the only guard against rebuilding the table. On the first get the
            // whole list of Add calls runs once. Every get after that skips straight to the
            // return.
            if (cachedTranslation == null)
            {

                // Dictionary.Add throws ArgumentException when a key is already present. Adding a
                // line whose key (including case, punctuation and spaces) matches an existing one
                // will make the first read of Translations fail. The field then stays set to the
                // partly filled dictionary, so the next read returns that partial table instead of
                // retrying.
                cachedTranslation = new Dictionary<string, string>();
                /* new additional tutorial texts */
                cachedTranslation.Add("@Would you like to hop right into the tutorial? (Real gamers do so)", "Möchstest du direkt ins Tutorial springen? (Echte Gamer machen das so)");
                // Key and value are both long free-text sentences. The key has to match the
                // calling text character for character, commas and repeated words included, or the
                // lookup finds nothing.
                cachedTranslation.Add("@No, I really, really don't want to, but I appreciate the offer and will check out the tutorial some time later perhaps.", "Nein danke, im Moment gerade nicht, aber ich schätze das Angebot sehr, und werde mir das Tutorial später eventuell anschauen.");
                // The key is only "@Yes please!". It is a separate entry from "@Yes" further down,
                // because lookups compare whole strings, not prefixes.
                cachedTranslation.Add("@Yes please!", "Ja verdammt!");
                cachedTranslation.Add("@Understandable, have a great day!", "Verständlich, haben Sie einen schönen Tag!");

                // General menu and button labels start here. Each is a short whole-word key, so a
                // label that differs only in case from one of these, such as "@Settings" later on,
                // needs its own entry.
                cachedTranslation.Add("@Options", "Optionen");
                cachedTranslation.Add("@Upgrade", "Upgrade");
                cachedTranslation.Add("@Back", "Zurück");
                cachedTranslation.Add("@Buy", "Kaufen");
                cachedTranslation.Add("@Yes", "Ja");
                cachedTranslation.Add("@No", "Nein");
                cachedTranslation.Add("@Do you want to unlock this obstacle?", "Willst du dieses Hindernis freischalten?");
                cachedTranslation.Add("@Not enough money", "Nicht genügend Geld");
                // Key and value both end with a space, and the lookup keeps that space. A caller
                // that trims the English text before looking it up would produce "@Ingame cost:"
                // and miss this entry.
                cachedTranslation.Add("@Ingame cost: ", "Baukosten: ");
                // Same trailing-space pattern as the cost label above. The German value keeps the
                // space as well, so text placed after it reads the same way in both languages.
                cachedTranslation.Add("@Cost: ", "Preis: ");
                cachedTranslation.Add("@This obstacle might be unlocked when you level up", "Wird eventuell zufällig beim Levelaufstieg freigeschalten");
                cachedTranslation.Add("@You have to buy the previous obstacle first", "Du musst erst die vorherige Stufe freischalten");
                cachedTranslation.Add("@Exit Game", "Spiel verlassen");
                cachedTranslation.Add("@Tutorial Map", "Tutorial");
                cachedTranslation.Add("@Play", "Spielen");
                cachedTranslation.Add("@Splitscreen Players", "Splitscreen Spieler");
                cachedTranslation.Add("@Splitscreen", "Splitscreen");
                cachedTranslation.Add("@No additional input devices found", "Keine zusätzlichen Controller gefunden");
                cachedTranslation.Add("@Local Game", "Lokales Spiel");
                cachedTranslation.Add("@Start Queueing", "Spiel suchen");
                cachedTranslation.Add("@Leave lobby", "Lobby verlassen");
                cachedTranslation.Add("@Create lobby", "Lobby erstellen");
                cachedTranslation.Add("@Lobby", "Lobby");
                cachedTranslation.Add("@Left Click to switch to mouse and keyboard", "Klicken, um zu Maus und Tastatur umzuschalten");
                cachedTranslation.Add("@Press Both Shoulder buttons to switch to gamepad", "Drücke beide Schulterbuttons, um zum Controller umzuschalten");
                cachedTranslation.Add("@Horns", "Hupen");
                cachedTranslation.Add("@Cancel", "Abbrechen");
                cachedTranslation.Add("@Apply", "Anwenden");
                cachedTranslation.Add("@Confirm", "Bestätigen");
                cachedTranslation.Add("@Fullscreen", "Vollbild");
                cachedTranslation.Add("@Player 1", "Spieler 1");
                cachedTranslation.Add("@Player 2", "Spieler 2");
                cachedTranslation.Add("@Player 3", "Spieler 3");
                cachedTranslation.Add("@Player 4", "Spieler 4");
                cachedTranslation.Add("@Profile Name", "Profilname");
                cachedTranslation.Add("@Music", "Musik");
                cachedTranslation.Add("@Audio", "Audio");
                cachedTranslation.Add("@Display", "Anzeige");
                cachedTranslation.Add("@Main Volume", "Lautstärke");
                cachedTranslation.Add("@New Profile", "Neues Profil");
                cachedTranslation.Add("@Next Map 0:", "Nächste Map 0:");
                cachedTranslation.Add("@Results", "Ergebnisse");
                cachedTranslation.Add("@Scored the most race points", "Hatte die besten Platzierungen");
                cachedTranslation.Add("@Highest in goal", "Am höchsten im Ziel");
                cachedTranslation.Add("@Built the most used obstacles", "Baute die meist genutzten Hindernisse");
                cachedTranslation.Add("@Killed the most cubes", "Hat die meisten Cubes zerstört");
                cachedTranslation.Add("@New obstacle unlocked:", "Hindernis freigeschalten:");
                cachedTranslation.Add("@New upgrade available", "Upgrade verfügbar");
                cachedTranslation.Add("@Team Blue", "Team Blau");
                cachedTranslation.Add("@Team Red", "Team Rot");
                cachedTranslation.Add("@Team Green", "Team Grün");
                cachedTranslation.Add("@Team Yellow", "Team Gelb");
                cachedTranslation.Add("@Your team:", "Dein Team:");
                // The German value is identical to the English text but is still listed. A key
                // missing from the table is simply not found, so untranslated-looking entries like
                // this one are still needed for the lookup to succeed.
                cachedTranslation.Add("@Credits: ", "Credits: ");
                cachedTranslation.Add("@No obstacles unlocked in this category", "Du besitzt noch keine Hindernisse dieser Kategorie");
                cachedTranslation.Add("@Reset Obstacle", "Zurücksetzen");
                // The trailing space makes this a different key from "@Round" (no space), which is
                // added much further down. Both map to "Runde", with and without the trailing
                // space respectively.
                cachedTranslation.Add("@Round ", "Runde ");
                cachedTranslation.Add("@Ready", "Bereit");
                cachedTranslation.Add("@Build", "Bauen");
                cachedTranslation.Add("@Starting...", "Startet...");
                // Another label that ends in a space in both languages. The value keeps its colon
                // and space in the same place, so anything placed after the label lines up the
                // same way.
                cachedTranslation.Add("@Start in: ", "Startet in: ");
                cachedTranslation.Add("@Controls", "Optionen");
                cachedTranslation.Add("@Exit", "Exit");
                cachedTranslation.Add("@Upgrade Obstacles", "Hindernis Inventar");
                cachedTranslation.Add("@Points Round ", "Ergebnis Runde ");
                cachedTranslation.Add("@Position", "Position");
                cachedTranslation.Add("@Height in goal", "Höhe im Ziel");
                cachedTranslation.Add("@Helpfull Obstacles", "Hilfreiche Hindernisse");
                cachedTranslation.Add("@Deadly Obstacles", "Tödliche Hindernisse");
                // Both the key and "Verbleibend: " end in a space. The German wording is shorter
                // than the English but keeps the same trailing punctuation layout.
                cachedTranslation.Add("@Time Left: ", "Verbleibend: ");
                cachedTranslation.Add("@Back to menu", "Hauptmenü");
                cachedTranslation.Add("@Surrender", "Aufgeben");
                cachedTranslation.Add("@Resume", "Weiter");
                cachedTranslation.Add("@Expand", "Ausklappen");
                cachedTranslation.Add("@Next", "Nächster");
                cachedTranslation.Add("@Prev", "Vorh.");
                cachedTranslation.Add("@Spectating: ", "Zuschauen: ");
                cachedTranslation.Add("@Vote next map 0:", "Abstimmen für nächste Map 0:");
                // This key starts with a space rather than ending with one. The value " Stimmen"
                // keeps that leading space, so the word still stands apart from whatever text
                // comes before it. The entry is distinct from "@Votes" (no space, capital V).
                cachedTranslation.Add("@ votes", " Stimmen");
                cachedTranslation.Add("@Build!", "Bauen!");
                cachedTranslation.Add("@Leave the Game?", "Spiel verlassen?");
                cachedTranslation.Add("@Leave", "Verlassen");
                // Tutorial instruction sentences start here. They are used as whole keys, so a
                // change to one word, capital or punctuation mark in the English text means this
                // entry no longer matches.
                cachedTranslation.Add("@Hello and welcome to the bright world of Cube Racer. Control your cube with the W, A, S and D keys to roll forward", "Hi und willkommen in der Welt von Cube Racer. Steure deinen Cube mit W, A, S und D, um forwärts zu rollen");
                cachedTranslation.Add("@Well done. Now use your skills to maneuver this path. If you fall down, reset yourself with R", "Gut gemacht. Versuch jetzt über die Brücken zu manövrieren. Wenn du runter fällst, setze dich mit R zurück");
                cachedTranslation.Add("@Nicely done! Maybe you already figured out, that you can jump using SPACE. Try this to proceed", "Super! Vielleicht hast du es schon bemerkt, mit der LEERTASTE kannst du springen. Nutze das, um über die Wände zu kommen");
                cachedTranslation.Add("@Now try to climb up the walls. Hold down SPACE and only SPACE to move up faster", "Versuche jetzt, die Wände hoch zu klettern. Halte dabei NUR LEERTASTE gedrückt, um die Wand noch schneller hoch zu klettern");
                cachedTranslation.Add("@Awesome! See that turn ahead? Use left and right arrow keys to turn your camera to follow the path", "Perfekt! Siehst du die Kurve da? Drehe deine Kamera mit der linken und rechten Pfeiltaste und versuche dem Pfad zu folgen");
                cachedTranslation.Add("@Perfect. Now your ready to race. But wait, there is more. But what is it...?", "Super. Jetzt bist du bereit. Wobei warte... Eine Sache noch... Was war das noch gleich...?");
                cachedTranslation.Add("@... Oooh that's right. You can build obstacles. Let's try that out!", "... Aaah richtig, man kann Hindernisse bauen. Lass es uns direkt ausprobieren");
                cachedTranslation.Add("@Try to stick to the wall while jumping forward", "Versuche, seitlich an der Wand zu hüpfen");
                cachedTranslation.Add("@Hit SPACE right before landing to do a longer jump", "Wenn du LEERTASTE kurz vor dem Abspringen drückst, bekommst du einen Boost");
                cachedTranslation.Add("@Drive faster on a flat ground by quickly driving backwards for sticking on the ground", "Wenn du flach auf dem Boden liegst, bist du schneller");
                cachedTranslation.Add("@Now try moving your camera with your mouse", "Versuche nun, deine Kamera mit der Maus zu bewegen");
                cachedTranslation.Add("@Use your mouse", "Drehe die Sicht mit der Maus");
                cachedTranslation.Add("@Reach the goal but don't forget the checkpoints", "Erreiche das Ziel aber denke an die Checkpoints");
                // The key contains two spaces between "turn" and "green". A caller passing the
                // sentence with a single space builds a different key and gets no match.
                cachedTranslation.Add("@As soon as the lights turn  green, race to the finish as fast as you can!", "Sobald die Lichter grün werden, flitze mit deinem Cube in das Ziel!");
                cachedTranslation.Add("@Congratulations on finishing the tutorial. Apart from your skills, you earned yourself a Cubegacha! Nah nevermind, take 5 Cubegachas. You can open them in the main menu. Have fun!", "Herzlichen Glückwunsch für das Bestehen des Tutorials. Als Belohnung bekommst du eine... Achwas du bekommst 5 Cubegachas. Öffne sie im Hauptmenü. Viel Spaß!");
                cachedTranslation.Add("@Use only SPACE to climb up faster", "Benutze nur LEERTASTE um schneller zu klettern");
                cachedTranslation.Add("@Turn your camera with the left and right arrow keys", "Drehe die Kamera mit den linken und rechten Pfeiltasten");
                cachedTranslation.Add("@Arrow Keys", "Pfeiltasten");
                cachedTranslation.Add("@Which do you prefer?", "Welche Steuerung bevorzugst du?");
                cachedTranslation.Add("@(Can be changed in OPTIONS later)", "(Kann später noch in den OPTIONEN geändert werden)");
                // The parenthesised hint is its own entry rather than part of a longer sentence.
                // It can only be translated when it is looked up on its own.
                cachedTranslation.Add("@(ENTER to continue)", "(ENTER zum Fortsetzen)");
                // build menu obstacle description
                cachedTranslation.Add("@Tilted Platform", "Schräge Platte");
                // Build-menu obstacle entries start above with the obstacle name. Each obstacle
                // follows the same layout: the name, a one-line description, a longer explanation,
                // then short lines for each upgrade step. For the tilted platform those are the
                // platform's name, this line, the next longer line, and the size and tilt variants
                // that follow.
                cachedTranslation.Add("@A basic tilted platform", "Eine simple schräge Plattform");
                cachedTranslation.Add("@Very useful to block paths and upright walls. But it can also be used to overcome difficult passages", "Sehr nützlich, um den Weg an einer Wand zu blockieren. Aber auch gut, um über schwierige Passagen zu bauen");
                cachedTranslation.Add("@A little bigger", "Ein bisschen größer");
                cachedTranslation.Add("@Still a little bigger", "Nochmal ein bisschen größer");
                cachedTranslation.Add("@A little longer", "Ein bisschen länger");
                cachedTranslation.Add("@Still a little longer", "Nochmal ein bisschen größer");
                cachedTranslation.Add("@Has a variable tilt", "Ist variabel angeschrägt");
                // "@Skill" and "@Skills" further down are separate keys. The table has no plural
                // handling, so each form must be listed on its own.
                cachedTranslation.Add("@Skill", "Skill");
                cachedTranslation.Add("@Select your skill", "Wähle deinen Skill");
                // The skill names are short keys. Their longer descriptions come much later, as
                // full sentences starting with "@Quicksave", "@Speed your cube", "@You initiate
                // self destruction" and "@Freezes other nearby players".
                cachedTranslation.Add("@Freeze", "Frost");
                cachedTranslation.Add("@Explode", "Explosion");
                cachedTranslation.Add("@Close", "Schließen");
                cachedTranslation.Add("@In Queue...", "Suchen...");
                cachedTranslation.Add("@Searching ", "Suche ");
                cachedTranslation.Add("@Checkpoint missed", "Checkpoint verpasst");
                cachedTranslation.Add("@Use 'Right Click' to look around", "Benutze rechte Maustaste, um die Kamera zu drehen");
                // This is the first of two game-mode labels. "@Team Race" on the next line and
                // "@Team race" further down differ only in the case of "r", so both are listed and
                // map to slightly different German spellings.
                cachedTranslation.Add("@All vs All", "Jeder gegen jeden");
                cachedTranslation.Add("@Team Race", "Team Rennen");
                cachedTranslation.Add("@Votes", "Stimmen");
                cachedTranslation.Add("@Hints enabled", "Tipps aktiv");
                cachedTranslation.Add("@Auto camera turn", "Auto-Kameradrehen");
                // A single long key holds both sentences, so the translation only applies when the
                // caller looks up the whole text at once.
                cachedTranslation.Add("@That's great! You won't regret this, you have my word as developer of this cube game", "Klasse! Du wirst es nicht bereuen, das versprech ich Dir als Entwickler");
                cachedTranslation.Add("@Task", "Aufgabe");
                cachedTranslation.Add("@Use arrow keys to move", "Bewege dich mit den Pfeiltasten");
                cachedTranslation.Add("@Reset with R if you fall down", "Zurücksetzen mit R, falls du runterfällst");
                cachedTranslation.Add("@Use SPACE to jump", "Springe mit LEERTASTE");
                cachedTranslation.Add("@Use SPACE to climb fast", "Nutze nur LEERTASTE, um die Wand zu klettern");
                cachedTranslation.Add("@Turn your camera with A and D", "Drehe die Kamera mit A und D");
                cachedTranslation.Add("@Move forward", "Fahre forwärts");
                cachedTranslation.Add("@Move forward and then click on 'Build'. Then build some obstacles", "Geh weiter, und klicke dann auf 'Bauen'. Baue dann ein paar Hindernisse auf die Strecke");
                cachedTranslation.Add("@Great! Now press ESCAPE or the X-Button to return driving and test your obstacles", "Super! Drücke jetzt ESCAPE oder auf das Kreuz links unten, um zurück zu gehen");
                cachedTranslation.Add("@Press ESCAPE to resume driving and finish the map", "Gehe zurück mit ESCAPE und erreiche das Ziel");
                cachedTranslation.Add("@Sorry to interrupt, but you mastered the tutorial. Congrats! Take your rewards, you can return here anytime", "Sorry fürs unterbrechen, aber du hast das Tutorial abgeschlossen. Glückwunsch! Du kannst jederzeit hierher zurückkehren");
                // "@Pl" and "@ay" are the two halves of "Play" as separate keys, and "@Tuto" and
                // "@rial" below are the two halves of "Tutorial". Translating each half and
                // joining the results gives "Spie" + "len" = "Spielen", which matches the value
                // for "@Play". The "Tuto" and "rial" halves translate to themselves.
                cachedTranslation.Add("@Pl", "Spie");
                cachedTranslation.Add("@ay", "len");
                cachedTranslation.Add("@Tuto", "Tuto");
                cachedTranslation.Add("@rial", "rial");
                cachedTranslation.Add("@(Click)", "(Klick)");
                // Several entries from here on map to the same word in German ("Level", "Emotes",
                // "Stats", "Gameplay"). They still need to be present so the lookup finds a key.
                cachedTranslation.Add("@Level", "Level");
                cachedTranslation.Add("@Emotes", "Emotes");
                cachedTranslation.Add("@Games Played", "Spiele gespielt");
                cachedTranslation.Add("@Rounds Played", "Runden gespielt");
                cachedTranslation.Add("@Rounds Won", "Runden gewonnen");
                cachedTranslation.Add("@Jumps", "Jumps");
                cachedTranslation.Add("@Buy Cube Pass", "Cube Pass kaufen");
                cachedTranslation.Add("@Driven Distance", "Gefahrene Distanz");
                cachedTranslation.Add("@Stats", "Stats");
                cachedTranslation.Add("@Gameplay", "Gameplay");
                // "@Cube pass" and "@Cube Pass" a few lines below are separate case-sensitive keys
                // with the same German value.
                cachedTranslation.Add("@Cube pass", "Cube Pass");
                cachedTranslation.Add("@Games Won", "Spiele gewonnen");
                cachedTranslation.Add("@Cube Pass active!", "Cube Pass aktiv!");
                cachedTranslation.Add("@Cube Pass needed to unlock", "Cube Pass nötig zum freischalten");
                cachedTranslation.Add("@Cube Pass", "Cube Pass");
                // A leading space in both key and value, so the number or text before it stays
                // separated. "@ obstacle credits for " further down is yet another key: it has
                // both a leading and a trailing space.
                cachedTranslation.Add("@ obstacle credits", " Hindernis Credits");
                // "@Last day" and "@ days remaining" are separate entries. Choosing between
                // singular and plural wording happens wherever these keys are looked up; the table
                // only holds the fixed phrases.
                cachedTranslation.Add("@Last day", "Letzter Tag");
                cachedTranslation.Add("@ days remaining", " Tage verbleibend");
                cachedTranslation.Add("@Horn received", "Hupe freigeschalten");
                cachedTranslation.Add("@experience points", "Erfahrungspunkte");
                cachedTranslation.Add("@Skin received", "Skin freigeschalten");
                cachedTranslation.Add("@ obstacle credits for ", " Hindernis Credits für ");
                cachedTranslation.Add("@test horn", "Hupe testen");
                // Both halves of this label keep the colon and trailing space, like "@Players
                // online: " two lines below, so a count placed after the label reads the same in
                // German.
                cachedTranslation.Add("@Players in queue: ", "Suchende Spieler: ");
                cachedTranslation.Add("@Servers are offline", "Server sind offline");
                cachedTranslation.Add("@Players online: ", "Spieler online: ");
                cachedTranslation.Add("@All servers seem to be full", "Alle Server sind voll");
                cachedTranslation.Add("@Mouse camera turn", "Maus Kameradrehen");
                // "@Arrow keys" here and "@Arrow Keys" earlier differ only in case. Both exist and
                // both map to "Pfeiltasten", so either spelling in calling code gets the same
                // result.
                cachedTranslation.Add("@Arrow keys", "Pfeiltasten");
                cachedTranslation.Add("@Mouse", "Maus");
                cachedTranslation.Add("@Sounds", "Effekte");
                // Duplicate in meaning of "@Main Volume" added earlier. Because the keys differ in
                // case, Add accepts both, and both give "Lautstärke".
                cachedTranslation.Add("@Main volume", "Lautstärke");
                cachedTranslation.Add("@Music volume", "Musik");
                cachedTranslation.Add("@Private game code", "Privater Spielcode");
                cachedTranslation.Add("@Language", "Sprache");
                cachedTranslation.Add("@Ingame name", "Spielername");
                cachedTranslation.Add("@Support Cube Racer 2", "Cube Racer 2 unterstützen");
                cachedTranslation.Add("@Sensitivity", "Sensitivität");
                cachedTranslation.Add("@You've unlocked everything. Give the devs some time to make more skins and horns", "Du hast alles freigeschalten. Gib uns Entwicklern etwas Zeit, um mehr Skins und Hupen zu machen");
                cachedTranslation.Add("@Server version is different. Try to update your game", "Server Version ist unterschiedlich. Versuche dein Spiel zu updaten");
                cachedTranslation.Add("@We encourage you to join our discord if you like to follow the development of the game. Since we're just in alpha, and we would love to hear your feedback, it'll helps us out a whole lot!", "Wenn du mehr über die laufende Entwicklung des Spiels erfahren willst, kannst du gerne dem Discord beitreten. Da wir in der Alpha-Phase sind, freuen wir uns dort sehr über dein Feedback!");
                cachedTranslation.Add("@Servers offline", "Server offline");
                cachedTranslation.Add("@Customize", "Bemalen");
                cachedTranslation.Add("@Quality", "Qualität");
                cachedTranslation.Add("@Enter your name", "Gib deinen Namen ein");
                cachedTranslation.Add("@Resolution", "Auflösung");
                cachedTranslation.Add("@Coming soon", "Bald verfügbar");
                cachedTranslation.Add("@If you want to support the games development and servers, you can purchase the monthly Cubepass with extra nice skins and horns", "Wenn du die Entwicklung des Spiels weiter unterstützen möchstest, kannst du dir den Cubepass mit speziellen monatlichen Skins und Hupen holen");
                cachedTranslation.Add("@Highlight cannot be shown due to not having recorded that specific round. We'll fix this maybe some day, till then, just wait some seconds.", "Highlight kann nicht angezeigt werden, da die entsprechende Runde nicht aufgenommen wurde. Das wird vielleicht mal gefixt, bis dahin warte ein paar Sekunden, dann geht's weiter.");
                cachedTranslation.Add("@Skill boxes", "Skill Boxen");
                cachedTranslation.Add("@Patchnotes", "Patchnotes");
                cachedTranslation.Add("@Gamemode settings", "Spielmodus");
                cachedTranslation.Add("@Map", "Map");
                // Lower-case "race" variant of "@Team Race". The German value is written as one
                // word here and as two words for the capitalised key.
                cachedTranslation.Add("@Team race", "Teamrennen");
                cachedTranslation.Add("@Skills", "Skills");
                cachedTranslation.Add("@Rapid mode", "Rasant-Modus");
                cachedTranslation.Add("@Invite friends", "Freunde einladen");
                cachedTranslation.Add("@World record", "Weltrekord");
                // Short single-word keys like this one are matched whole. Longer labels that start
                // with the same word are not affected, because the lookup never matches on a
                // prefix.
                cachedTranslation.Add("@Current", "Zeit");
                // Key and value end in a space, unlike "@Your best" on the next line, which has no
                // colon or space. The two are separate entries.
                cachedTranslation.Add("@Your best time: ", "Deine Bestzeit: ");
                cachedTranslation.Add("@Your best", "Dein Rekord");
                cachedTranslation.Add("@Rewards are dropped, when weekly challenge ends", "Belohnungen erhälst du, wenn die Herausforderung endet");
                cachedTranslation.Add("@Main Menu", "Hauptmenü");
                cachedTranslation.Add("@Start challenge", "Starte Herausforderung");
                cachedTranslation.Add("@All players", "Alle Spieler");
                cachedTranslation.Add("@Friends", "Freunde");
                cachedTranslation.Add("@Failed to load current challenge. Please return to main menu", "Fehler beim Laden der Herausforderung. Bitte kehre zum Hauptmenü zurück");
                cachedTranslation.Add("@Menu", "Menü");
                cachedTranslation.Add("@Boost", "Boost");
                cachedTranslation.Add("@Save", "Retten");
                cachedTranslation.Add("@Free", "Frei");
                // The no-space variant of "@Round ", so the two round labels coexist: "@Round"
                // gives "Runde" and "@Round " gives "Runde ".
                cachedTranslation.Add("@Round", "Runde");
                // The question and its parenthesised note are also added separately, as "@Which do
                // you prefer?" and "@(Can be changed in OPTIONS later)". This combined key only
                // applies when the whole sentence is looked up at once.
                cachedTranslation.Add("@Which do you prefer? (Can be changed in options later)", "Welche Steuerung findest du besser? (Kann später geändert werden)");
                cachedTranslation.Add("@Build this wall obstacle onto the track", "Baue diese Wand auf die Strecke");
                cachedTranslation.Add("@Want to play only with your friends? Create a custom lobby, and enter a secret lobby code, which only your friends know", "Willst du nur mit deinen Freunden spielen? Erstelle eine Lobby mit eigenem, geheimen Lobby-Code, den nur deine Freunden kennen");
                cachedTranslation.Add("@No time set", "Keine Zeit gesetzt");
                cachedTranslation.Add("@Special obstacle", "Spezialhindernis");
                // Loading-screen style hint sentences run from here to the portal and canon
                // reminder. Each one is a whole-sentence key with its own German wording rather
                // than a word-for-word mapping.
                cachedTranslation.Add("@Wet cubes can not jump anymore. They are soaked with salty water.", "Nasse Cubes können nicht mehr springen, wenn sie mit Salzwasser vollgesaugt sind.");
                cachedTranslation.Add("@Sometimes the plants around you can help you overcoming the obstacles. But sometimes they kill you.", "Manchmal können die Umgebungspflanzen hilfreich sein. Aber können auch tödlich sein.");
                cachedTranslation.Add("@Never forget, that Cubes cannot jump from sand blocks or if they are wet from sea water!", "Vergiss nicht: Cubes können auf Sand nicht springen, und auch nicht, wenn sie nass vom Wasser sind!");
                cachedTranslation.Add("@If you hold 'jump' only and let go of the forward-key during climbing a wall, you'll go much faster!", "Wenn du eine senkrechte Wand hoch fährst, halte NUR die Sprung-Taste gedrückt, ohne die Vorwärts-Taste. Dann bist du schneller!");
                cachedTranslation.Add("@Is the map too difficult? Make it easier with some walls and canons ;)", "Ist die Map zu schwer? Mach sie einfacher mit ein paar Kanonen ;)");
                cachedTranslation.Add("@You are not fast enough? You can also gain points by height in goal, killed cubes and helpful buildings!", "Bist du nicht schnell genug? Du kriegst auch Punkte für Höhe im Ziel, getötete Cubes und hilfreiche Hindernisse!");
                cachedTranslation.Add("@You are so great in this game so I won't give you a tip this time...", "Du bist so gut, diesmal kriegst du keinen Tipp von mir...");
                cachedTranslation.Add("@Impossible? Maybe there is something hidden behind you or offroads.", "Unschaffbar? Vielleicht gibt es einen geheimen Weg abseits der Strecke oder hinter dir.");
                cachedTranslation.Add("@Want to get some cool stuff? Play some games and you will get new obstacles and skins!", "Bock auf cooles Zeugs? Fahr ein paar Runden und du wirst neue Hindernisse und Skins freischalten!");
                cachedTranslation.Add("@If you don't find the right way maybe follow the trails of the other players.", "Wenn du nicht weiterkommst, versuch mal den Spuren der anderen Spieler zu folgen.");
                cachedTranslation.Add("@I am just a cube I would say stay away from any kind of spikes.", "Nur so, bleib weg von Stacheln und jeder Art.");
                cachedTranslation.Add("@I heared the cube pass contains some nice stuff, especially this month!", "Ich hab gehört, dass speziell diesen Monat super coole Sachen im Cube Pass sind!");
                cachedTranslation.Add("@You can unlock cool stuff by beating the weekly challenge!", "Wenn du die Wochenherausforderung machst, kannst du noch mehr coole Sachen freischalten!");
                cachedTranslation.Add("@Memorize the sound of portals and canons!", "Präg' dir gut ein, wie sich die Kanonen und Portale anhören!");
                // As with the traffic-light sentence, this key contains two spaces before "keys".
                // That exact spacing must be present in the text being looked up.
                cachedTranslation.Add("@Use the W, A, S & D  keys to move", "Benutze W, A, S & D zum bewegen");
                cachedTranslation.Add("@Our servers are burning. More players are playing Cube Racer 2, than we every anticipated, which is insane. We're ordering more servers right now. Stay with us :)", "Unsere Server brennen. Wir haben mehr Cube Racer 2 Spieler, als wir uns jemals erhofft hatten, wow. Wir sind in diesem Moment dabei, neue Server zu mieten. Sollten demnächst online sein :)");
                cachedTranslation.Add("@Rank:", "Rang:");
                cachedTranslation.Add("@Retry", "Neustart");
                cachedTranslation.Add("@Silver time", "Silber Zeit");
                cachedTranslation.Add("@Sapphire time", "Sapphire Zeit");
                cachedTranslation.Add("@Whishlist now", "Jetzt auf die Wunschliste");
                // "@Settings:" with a colon and "@Settings" later without one are separate keys.
                // Both give a value spelled like the English word.
                cachedTranslation.Add("@Settings:", "Settings:");
                cachedTranslation.Add("@Game Found!", "Spiel gefunden!");
                cachedTranslation.Add("@We have a steam release date!", "Wir haben ein Steam Release Datum!:");
                cachedTranslation.Add("@Save the date and whishlist on steam!", "Mach dich bereit und setz das Spiel auf deine Wunschliste");
                // The wall obstacle family starts here. It uses the same name, short description,
                // long description layout as the other obstacles, followed by lower-case size and
                // thickness step labels such as "@bigger" and "@the biggest".
                cachedTranslation.Add("@Normal Wall", "Normale Wand");
                cachedTranslation.Add("@A basic wall", "Eine simple Wand");
                cachedTranslation.Add("@Can easily block the way and serve as a blocking obstacle. But can be used to climb up high at the same time", "Ist nützlich, um den Weg zu blockieren. Kann aber auch verwendet werden, um daran sehr hoch zu klettern");
                // These lower-case step labels are short generic keys. Any other text that happens
                // to be exactly "bigger" shares this translation.
                cachedTranslation.Add("@bigger", "größer");
                cachedTranslation.Add("@even bigger", "noch größer");
                cachedTranslation.Add("@the biggest", "die größte");
                cachedTranslation.Add("@free scaleable wall", "frei skalierbare Wand");
                cachedTranslation.Add("@a thicker wall", "eine dickere Wand");
                cachedTranslation.Add("@a even thicker wall", "eine noch dickere Wand");
                cachedTranslation.Add("@Gap Wall", "Lückenwand");
                cachedTranslation.Add("@A wall with gaps in between", "Eine Wand mit freien Zwischenräumen");
                cachedTranslation.Add("@Is very useful to block paths, but with the possibility to jump through the gaps inbetween", "Ist sehr nützlich um Wege zu blockieren, aber mit der Möglichkeit, zwischen den Lücken hindurch zu schlüpfen");
                cachedTranslation.Add("@Block", "Block");
                cachedTranslation.Add("@A simple block", "Ein simpler Block");
                cachedTranslation.Add("@Very effective to block boosters or canons. Also can be placed as a helpfull jumping platform to overcam difficult passages", "Sehr effektiv, um Booster oder Kanonen zu blockieren. Kann aber auch gebaut werden, um als hilfreiche Sprung-Plattform über schwierigen Passagen zu dienen");
                cachedTranslation.Add("@A smaller block", "Ein kleinerer Block");
                cachedTranslation.Add("@A even smaller block", "Ein noch kleinerer Block");
                cachedTranslation.Add("@Is this still a block?", "Ist das überhaupt noch ein Block?");
                cachedTranslation.Add("@A block with crazy expansion", "Ein Block mit verrückten Auswucherungen");
                cachedTranslation.Add("@A block with crazy expansion. Some deadly", "Ein Block mit verrückten Auswucherungen, von denen manche tödlich sind");
                cachedTranslation.Add("@A block with crazy expansion. All deadly", "Ein Block mit verrückten Auswucherungen, von denen alle tödlich sind");
                cachedTranslation.Add("@Sieve", "Sieb");
                cachedTranslation.Add("@A cube sieve", "Ein Sieb für Cubes");
                cachedTranslation.Add("@Similar to the Gap Wall, the small holes in this obstacle require players to steer precisely to pass. They also focus the action on a smaller exit area", "Sehr ähnlich zur Lückenwand, mit kleinen Löchern im Hindernis. Um hindurch zu kommen, muss man präzise zielen. Dadurch kann man Cubes dazu zwingen, die Löcher im Sieb zu nehmen, um aus einem schwierigen Bereich zu entkommen.");
                cachedTranslation.Add("@Long Dong", "Long Dong");
                cachedTranslation.Add("@A long flat obstacle", "Ein langes, flaches Hindernis");
                cachedTranslation.Add("@Seems unspectacular, but due to its long length it can be used to build bridges, high towers or even additional paths around the map", "Sieht unscheinbar aus, aber aufgrund seiner Länge kann der Long Dong wunderbar eingesetzt werden, um Brücken oder hohe Türme zu bauen, die ganz neue Wege über die Map eröffnen");
                cachedTranslation.Add("@make him longer", "mach den Long Dong länger");
                cachedTranslation.Add("@make him bigger", "mach den Long Dong dicker");
                cachedTranslation.Add("@Waves", "Wellen");
                cachedTranslation.Add("@Wave-formed planes", "Wellenförmige Platten");
                cachedTranslation.Add("@Useful all-roundes to either block the way, or build tricky bridges over the map", "Nützlicher Allrounder, um entweder Wege zu blockieren, oder ausgefeilte Brücken zu konstruieren.");
                cachedTranslation.Add("@Radio", "Radio");
                cachedTranslation.Add("@A music playing radio", "Ein musik-spielendes Radio");
                cachedTranslation.Add("@Plays the most awesome horn-mixes of all existing centuries. Also offers different perks, when evolved", "Spielt den Hupen-Remix des Jahrzehnts. Bietet außerdem verschiedene Vorteile in den Ausbaustufen.");
                cachedTranslation.Add("@Moving Platform", "Bewegte Plattform");
                cachedTranslation.Add("@A moving platform", "Eine bewegte Plattform");
                cachedTranslation.Add("@Very useful to make other objects move", "Sehr nützlich, um andere Hindernisse umher zu bewegen");
                cachedTranslation.Add("@Rotates faster", "Rotiert schneller");
                cachedTranslation.Add("@Rotates even faster", "Rotiert noch schneller");
                cachedTranslation.Add("@Moves from side to side", "Bewegt sich seitwärts");
                cachedTranslation.Add("@Moves from side to side faster", "Bewegt sich schneller von einer Seite zur anderen");
                cachedTranslation.Add("@Windmill", "Windmühle");
                cachedTranslation.Add("@A rotating Windmill", "Eine rotierende Windmühle");
                cachedTranslation.Add("@Can easily block the way and make it difficult to overcome. Also it pushes players into the sky, when they're hit by the rotating arms too hard", "Kann ganz einfach Wege blockieren und es ziemlich schwierig machen, daran vorbei zu kommen. Außerdem schlägt die Windmühle Spieler in die Ferne, wenn sie von den drehenden Armen erwischt werden.");
                cachedTranslation.Add("@Longer wings", "Längere Windmühlenflügel");
                cachedTranslation.Add("@Even longer wings", "Noch längere Windmühlenflügel");
                cachedTranslation.Add("@Thicker windmill", "Dickere Windmühle");
                cachedTranslation.Add("@Even thicker windmill", "Noch dickere Windmühle");
                cachedTranslation.Add("@A faster windmill", "Eine schnellere Windmühle");
                cachedTranslation.Add("@More faster windmill", "Noch schnellere Windmühle");
                cachedTranslation.Add("@the fastest windmill", "Die schnellste Windmühle");
                cachedTranslation.Add("@spinner windmill", "flache Windmühle");
                cachedTranslation.Add("@spinner windmill a bit bigger", "Eine größere, falche Windmühle");
                cachedTranslation.Add("@spinner windmill biggeer", "Noch größere, flache Windmühle");
                cachedTranslation.Add("@spinner windmill even bigger", "Die größte, flache Windmühle");
                cachedTranslation.Add("@Moving Wall", "Bewegende Wand");
                cachedTranslation.Add("@A wall which moves from side to side", "Eine Wand, die sich hin und her bewegt");
                cachedTranslation.Add("@Blocks the way, but since it moves around all the time, it can be hard to guess the correct gap to drive through", "Blockiert den Weg, aber da die Wand sich hin und her bewegt kann es schwierig sein, die Lücke zu treffen, und die Wand zu umfahren.");
                cachedTranslation.Add("@Moves faster", "Bewegt sich schneller");
                cachedTranslation.Add("@Moves even faster", "Bewegt sich noch schneller");
                cachedTranslation.Add("@Doubled wall", "Doppelte Wand");
                cachedTranslation.Add("@Doubled wall a bit bigger", "Doppelte Wand, ein bisschen größer");
                cachedTranslation.Add("@Doubled wall even bigger", "Doppelte Wand, noch größer");
                cachedTranslation.Add("@Quadrupled moving wall", "Vierfach bewegende Wand");
                // The German value matches the key, and so does the value for the wrecking-ball
                // variant name below. They are listed so that the lookup still succeeds for these
                // names.
                cachedTranslation.Add("@Sponner", "Sponner");
                cachedTranslation.Add("@A Sponner to kick you away", "Ein Sponner, der Cubes weg schleudert");
                cachedTranslation.Add("@Blasts you away hard", "Schleudert dich hart weg");
                cachedTranslation.Add("@Bumper Plate", "Bolzenplatte");
                cachedTranslation.Add("@Cubes randomly bumping out of a huge wall", "Kleine Bolzen, die zufällig aus der Platte stoßen");
                cachedTranslation.Add("@Wrecking Ball", "Abrissbirne");
                cachedTranslation.Add("@A Wrecking Ball", "Eine Abrissbirne");
                cachedTranslation.Add("@Miley Circus", "Miley Circus");
                cachedTranslation.Add("@A golden Wrecking Ball with some more power", "Eine goldene Abrissbirne mit ein bisschen mehr Power");
                cachedTranslation.Add("@Duster", "Nebelmaschine");
                cachedTranslation.Add("@This Dust spitting machine makes it difficult keeping a clear view on the racetrack", "Die Nebelmaschine macht es schwer, eine klare Sicht auf die Rennstrecke zu behalten");
                cachedTranslation.Add("@Spits dust to the side", "Sprüht Nebel aus der Seite auf die Fahrbahn");
                cachedTranslation.Add("@Spikes", "Stacheln");
                cachedTranslation.Add("@Deadly Spikes", "Tödliche Stacheln");
                cachedTranslation.Add("@Kills players when they hit the spikes. But also leaves small gaps in between the spikes, where it can be possible to jump onto", "Tötet Spieler, die die Stacheln berühren. Aber genau zwischen den Stacheln bleiben kleine Lücken, in denen man sicher landen und wieder abspringen kann.");
                cachedTranslation.Add("@Bigger spikefield", "Größeres Stachelfeld");
                cachedTranslation.Add("@Even bigger spikefield", "Noch größeres Stachelfeld");
                cachedTranslation.Add("@Even much bigger spilefield", "Oha, noch viel größeres Stachelfeld");
                cachedTranslation.Add("@Death Grid", "Todesgitter");
                cachedTranslation.Add("@A deadly obstacle", "Ein tödliches Hindernis");
                cachedTranslation.Add("@Kills on touch, as simple as that", "Berührt, zack tot. Ganz einfach");
                cachedTranslation.Add("@A little bit bigger", "Ein bisschen größer");
                // The "4 Square" and "9 Square" keys are distinct strings. The digit is part of
                // the key, and the German values spell the count out as a word.
                cachedTranslation.Add("@4 Square Deathgrid", "Vier quadratische Platten");
                cachedTranslation.Add("@4 Square Deathgrid bigger", "Vier etwas größere quadratische Platten");
                cachedTranslation.Add("@9 Square Deathgrid", "Neun quadratische Platten");
                cachedTranslation.Add("@Special formed death grid", "Speziell ausgeprägtes Todesgitter");
                cachedTranslation.Add("@Deadly Rotator", "Todeswalze");
                cachedTranslation.Add("@A deadly spinning rotator", "Eine tödliche, rotierende Walze");
                cachedTranslation.Add("@Has rotating deadly spikes, which kill on touch. But the side of the rotator can be used to jump onto, when used with care", "Die sich drehenden Stacheln sind bei Berührung tödlich. Aber an den Seiten der Walze kann man abspringen, wenn man vorsichtig genug ist");
                cachedTranslation.Add("@A longer rotator", "Eine längere Walze");
                cachedTranslation.Add("@A loooonger rotator", "Eine lääääääängere Walze");
                cachedTranslation.Add("@An even bigger rotator", "Eine noch fettere Walze");
                cachedTranslation.Add("@A more complex rotator", "Komplexe Walzen");
                cachedTranslation.Add("@An even more complex rotator", "Höchst komplexe Walzen");
                cachedTranslation.Add("@Hammer", "Hammer");
                cachedTranslation.Add("@A deadly, smashin hammer", "Ein tödlicher, stampfender Hammer");
                cachedTranslation.Add("@Smashes onto the ground all the time, and kills everything it hits", "Schlägt die ganze Zeit auf den Boden, und tötet alles, was ihm unter die Stacheln kommt");
                cachedTranslation.Add("@Hitting on one spot with a huge area", "Haut auf ein und dieselbe Stelle, aber mit größerer Stachelfläche");
                cachedTranslation.Add("@Hits from side to side", "Haut rechts und links in die Fahrbahn");
                cachedTranslation.Add("@Rail Rotator", "Schienenwalze");
                cachedTranslation.Add("@A deadly, moving rotator", "Eine tödliche, bewegende Walze");
                cachedTranslation.Add("@Moves from left to right all the time, and kills everything that comes in its way. The rails on the sides could although still be used to jump, if used with care", "Bewegt sich die ganze Zeit hin und her, und tötet alles was im Weg ist. Die Laufschienen der Walze können allerdings zum springen benutzt werden, wenn man ausreichend Obacht walten lässt");
                cachedTranslation.Add("@A wider rotator", "Eine breitere Walze");
                cachedTranslation.Add("@An even wider rotator", "Eine noch breitere Walze");
                cachedTranslation.Add("@Rotating around the rail", "Rotiert noch um die Schiene außenrum");
                cachedTranslation.Add("@Saw", "Säge");
                cachedTranslation.Add("@A deadly, moving saw", "Eine tödliche, fahrende Säge");
                cachedTranslation.Add("@Saws from left to right, and kills everything it touches", "Sägt hin und her, und tötet alles, was zersägt werden will");
                cachedTranslation.Add("@This saw drives faster from place to place", "Fährt schneller hin und her");
                cachedTranslation.Add("@A bigger saw blade", "Gößeres Sägeblatt");
                cachedTranslation.Add("@This saw drives in a crazy pattern", "Fährt hin und her, aber in unregelmäßigen, verrückten Takten");
                cachedTranslation.Add("@This saw is even deadly the blade", "Diese Säge ist sogar tödlich auf der flachen Ballseite");
                cachedTranslation.Add("@Swinging Axe", "Axt");
                cachedTranslation.Add("@A deadly, swinging axe", "Eine tödliche, hin und her schwingende Axt");
                cachedTranslation.Add("@Kills all cubes that it hits while swinging", "Tötet alle Cubes, die von der Axt beim Schwingen zerschnitten werden. Oder auch Cubes, die einfach dämlich dagegen heizen");
                cachedTranslation.Add("@Deadly, swinging and rotating axe", "Tötliche schwingende, und gleichzeitig rotierende Axt");
                cachedTranslation.Add("@Deadly Spinner", "Todesdreher");
                cachedTranslation.Add("@A deadly spinner", "Tödliche, rotierende Stacheln");
                cachedTranslation.Add("@Spins and can be quite hard to get by", "Dreht sich andauernd und kann ziemlich tricky zu überwinden sein");
                cachedTranslation.Add("@A thicker rotator", "Größer");
                cachedTranslation.Add("@A bigger rotator", "Noch größer");
                cachedTranslation.Add("@Button Trap", "Stachelfalle");
                cachedTranslation.Add("@A deadly spike trap", "Eine tödliche Stachelfalle");
                cachedTranslation.Add("@Is activated by pressing the buttons", "Wird erst durch das drücken des Knopfes aktiviert");
                cachedTranslation.Add("@A bigger button, that can be hidden underground", "Ein größerer Knopf, den man auch unter der Fahrbahn verstecken kann");
                cachedTranslation.Add("@Bigger button, bigger trap", "Größerer Knopf, größere Falle");
                cachedTranslation.Add("@Bigger, bigger, bigger", "Größer, größer, größer");
                cachedTranslation.Add("@The trap snaps, if a player jumps over it", "Diese Falle schnappt wortwörtlich zu, wenn ein Spieler drüber fährt oder springt");
                cachedTranslation.Add("@Booster", "Booster");
                cachedTranslation.Add("@A boosting area", "Ein Beschleunigungsstreifen");
                cachedTranslation.Add("@When entering the boosting particles, the player is boosted strongly into the given direction. Great for gaining an advantage over the other players", "Wenn man die Booster-Partikel berührt, wird man stark in deren Richtung beschleunigt. Perfekt, um sich einen Geschwindigkeitsvorteil gegenüber den anderen zu verschaffen");
                cachedTranslation.Add("@A stronger boost", "Stärkerer Boost");
                cachedTranslation.Add("@A bigger boost field", "Größere Boost-Fläche");
                cachedTranslation.Add("@Wind", "Wind");
                cachedTranslation.Add("@Wind in a box", "Wind in ner Box");
                cachedTranslation.Add("@When entering the area, the player is boosted lightly into the given direction. Can up the difficulty some more around other obstacles", "Wenn man in die Windbox rein fährt, wird der Spieler leicht in die Richtung der Partikel gepustet. Kann auch für viel Frust sorgen, wenn man es mitten in sonst einfach zu umfahrende tödliche Hindernisse setzt");
                cachedTranslation.Add("@A stronger wind", "Stärkerer Wind");
                cachedTranslation.Add("@Jumppad", "Trampolin");
                cachedTranslation.Add("@A Jumppad", "Ein Trampolin");
                cachedTranslation.Add("@Works like a trampoline. The harder drop down on it, the harder it will boost you up again", "Funktioniert wie ein handelsübliches Trampolin. Je stärker man drauf knallt, desto stärker wirft es einen wieder zurück");
                cachedTranslation.Add("@Stronger jump power", "Mehr Sprungkraft");
                cachedTranslation.Add("@Bigger jump field", "Größeres Trampolin");
                cachedTranslation.Add("@Canon", "Kanone");
                cachedTranslation.Add("@A boosting canon", "Eine boostende Kanone");
                cachedTranslation.Add("@The canon can shoot players precisely to a given target. Very useful to shoot over difficult obstacles or gaps", "Diese Kanone schießt Spieler präzise zu einem gesetzten Zielpunkt. Sehr nützlich, um über schwierige Hindernisse oder Lücken zu springen");
                cachedTranslation.Add("@Stronger Canon", "Stärkere Kanone");
                cachedTranslation.Add("@Even stronger canon", "Noch stärkere Kanone");
                cachedTranslation.Add("@SUPER STRONG CANON!", "VERDAMMT STARKE KANONE!");
                cachedTranslation.Add("@This canon has a bigger opening", "Diese Kanone hat eine größere Öffnung");
                cachedTranslation.Add("@Portal", "Portal");
                cachedTranslation.Add("@A portal", "Ein Teleportations-Portal");
                cachedTranslation.Add("@Teleports a player to the closest other portal on the map. Very effective to create new paths, but watch out, that it always teleports to the nearest other portal, no matter which player built it", "Teleportiert einen Spieler zum nähesten anderen Portal auf der Karte. Sehr effektiv, um neue Wege zu schaffen. Aber pass auf, wenn ein anderer Spieler ein näheres Portal baut, wirst du zu diesem teleportiert. Welcher Spieler welches Portal baut, spielt hier keine Rolle.");
                cachedTranslation.Add("@Bigger portal", "Größeres Portal");
                // The no-jump surface family: name, short description and long explanation, then
                // two size steps. This is the same layout as the other obstacle blocks.
                cachedTranslation.Add("@Non Jump", "Sprungverbot");
                cachedTranslation.Add("@A non-jump surface", "Eine nicht-abspringbare Oberfläche");
                cachedTranslation.Add("@This simple panel slows players down and cannot be jumped off. When touching it, you cannot jump", "Diese simple Fläche verlangsamt Spieler, und man kann nicht davon abspringen. Während du die Platte berührst, kannst du nicht mehr springen.");
                cachedTranslation.Add("@Bigger field", "Größere Platte");
                cachedTranslation.Add("@Extendable field", "Dynamisch vergrößerbare Platte");
                cachedTranslation.Add("@Slime Block", "Schleimblock");
                cachedTranslation.Add("@A slimed area", "Ein Block voller Schleim");
                cachedTranslation.Add("@Slows down players that go inside a lot", "Verlangsamt Spieler ziemlich stark, wenn sie hineingeraten");
                cachedTranslation.Add("@Bigger slimeblock", "Größerer Schleimblock");
                cachedTranslation.Add("@super big slimeblock", "Mega großer Schleimblock");
                cachedTranslation.Add("@Stronger slime effect", "Verschleimterer Schleimblock");
                cachedTranslation.Add("@Super strong slime effect", "Total verschleimter Schleimblock");
                cachedTranslation.Add("@Black Hole", "Schwarzes Loch");
                cachedTranslation.Add("@Is as deadly as it seems and pulls all players in, that are close enough", "Ist so tödlich wie es aussieht, und zieht alle Spieler an, die dem schwarzen Loch zu nahe kommen");
                cachedTranslation.Add("@Doesn't kill on touch. Just pulls you through", "Ist nicht tödlich, sondern zieht die Spieler an und schleudert sie weg");
                cachedTranslation.Add("@Pipe Straight", "Rohr");
                cachedTranslation.Add("@A pipe", "Ein Rohr");
                cachedTranslation.Add("@Can be used to build pipe systems, that funnel players though every object on the map", "Kann verwendet werden, um Rohrsysteme zu bauen. Rohre ignorieren tödliche Hindernisse und Booster, und können mitten durch solchen Schmarrn hindurch gehen");
                cachedTranslation.Add("@More Succ", "Höherer Schlotz-Effekt");
                cachedTranslation.Add("@Pipe Angle", "Kurvenrohr");
                cachedTranslation.Add("@A 90° pipe", "Ein rechtwinkliges Rohr");
                cachedTranslation.Add("@Pipe around the corner", "Ein Rohr, was um die Ecke geht");
                cachedTranslation.Add("@Funnel", "Trichter");
                cachedTranslation.Add("@A cube boosting funnel. Either enter it from one ot from the other side...", "Ein Cube boostender Trichter. Entweder du gehst von der einen Seite rein, ooder von der anderen...");
                cachedTranslation.Add("@This funnel is bigger", "Größerer Trichter");
                cachedTranslation.Add("@That's the biggest funnel on the market", "Größter Trichter auf dem Markt");
                cachedTranslation.Add("@Magnet", "Magnet");
                cachedTranslation.Add("@A magnet, pulling all cubes to the two poles", "Ein Magnet, der alle Cubes zu seinen zwei Polen hinzieht");
                cachedTranslation.Add("@Magnet switches on and off", "Der Magnet schaltet sich an und aus");
                cachedTranslation.Add("@Magnet switches on and off randomly", "Der Magnet schaltet sich zufällig an und aus");
                cachedTranslation.Add("@Magnet pushes instead of pull", "Umgepolter Magnet. Abstoßend statt anziehend");
                cachedTranslation.Add("@Magnet switches between push and pull", "Der Magnet wechselt zwischen anziehend und abstoßend");
                cachedTranslation.Add("@Magnet switches between push and pull randomly", "Der Magent wechselt zufällig zwischen anziehend und abstoßend");
                // Setting and scoring labels run from here on. Short entries such as "@On" and
                // "@Off", or "@Helpful" and "@Deadly", are separate keys, each translated as a
                // single word.
                cachedTranslation.Add("@Kill log enabled", "Kill log aktiv");
                cachedTranslation.Add("@Your time:", "Deine Zeit:");
                // One-word connective used as its own key. A sentence built by joining translated
                // pieces can only use it when the caller looks up "and" on its own.
                cachedTranslation.Add("@and", "und");
                cachedTranslation.Add("@On", "An");
                cachedTranslation.Add("@Helpful", "Hilfreich");
                cachedTranslation.Add("@Deadly", "Tödlich");
                cachedTranslation.Add("@Place", "Platzierung");
                cachedTranslation.Add("@Height", "Zielhöhe");
                cachedTranslation.Add("@Off", "Aus");
                cachedTranslation.Add("@Exp", "Exp");
                cachedTranslation.Add("@OK", "OK");
                cachedTranslation.Add("@Silver reward:", "Silber Belohnung");
                cachedTranslation.Add("@Sapphire reward:", "Sapphire Belohnung:");
                cachedTranslation.Add("@You've reached sapphire!", "Du hast Sapphire erreicht!");
                cachedTranslation.Add("@You've reached silver!", "Du hast Silber erreicht!");
                cachedTranslation.Add("@Rank: 1 / 64523", "Rang: 1 / 64523");
                cachedTranslation.Add("@Collect rewards", "Belohnung holen");
                cachedTranslation.Add("@Weekly challenge completed!", "Wochenherausforderung beendet!");
                cachedTranslation.Add("@XP", "XP");
                cachedTranslation.Add("@Rewards", "Belohnungen");
                // Quality levels map to German words that do not follow the English literally.
                // "@High" gives "Sehr gut" and "@Medium" gives "Gut", so code that reads these
                // labels back gets the German word, not the level name.
                cachedTranslation.Add("@High", "Sehr gut");
                cachedTranslation.Add("@Medium", "Gut");
                cachedTranslation.Add("@Low", "Niedrig");
                cachedTranslation.Add("@FPS cap", "FPS Limit");
                // Both credit heading keys end in a colon. The German values keep the colon in the
                // same place.
                cachedTranslation.Add("@Translations by:", "Übersetzungen von:");
                cachedTranslation.Add("@Supported by:", "Unterstützt von:");
                cachedTranslation.Add("@Obstacle Exp Points", "Hindernis Exp Punkte");
                cachedTranslation.Add("@Emote", "Emote");
                cachedTranslation.Add("@Emote (click me)", "Emote (klick mich)");
                cachedTranslation.Add("@New!", "Neu!");
                // The purchase status messages follow: aborted, waiting, and success. Each is a
                // full-sentence key, including the "Sucess" spelling in the last key, which any
                // lookup must use exactly.
                cachedTranslation.Add("@Purchase aborted", "Kauf abgebrochen");
                cachedTranslation.Add("@Waiting for purchase, please wait... (This may take a couple of seconds)", "Warte auf Kauf, bitte warten... (Dies kann ein paar Sekunden dauern)");
                cachedTranslation.Add("@Sucess! Cube Pass was activated", "Geschafft! Cube Pass ist aktiv");
                cachedTranslation.Add("@Mouse Sensitivity", "Maus Sensitivität");
                cachedTranslation.Add("@Mouse Movement", "Maus Kamera Steuerung");
                // The parentheses are part of the key. Looking up "Press Button" without them
                // finds nothing.
                cachedTranslation.Add("@(Press Button)", "(Taste drücken)");
                // The German value keeps the "<Reset Start>" token exactly as it appears in the
                // English key, so the token survives translation unchanged.
                cachedTranslation.Add("@Quicksave your current position at any time and reset to it by pressing the <Reset Start> Key", "Speichere deine aktuelle Position zu jeder Zeit, und setze dich zu dieser jederzeit zurück, wenn du dich mit dem <Reset Start> Button zurücksetzt");
                cachedTranslation.Add("@Speed your cube up to ludicrous velocities for a few seconds", "Beschleunige deinen Cube auf abartige Geschwindigkeit für ein paar Sekunden");
                cachedTranslation.Add("@You initiate self destruction, and with your own cube exploding, you take with you all obstacles near you", "Du aktivierst Selbstzerstörung, und wenn du explodierst, sprengst du Hindernisse in der Nähe in die Luft");
                cachedTranslation.Add("@Freezes other nearby players for 3 seconds, so they can't move", "Friert gegnerische Spieler in der Nähe für 3 Sekunden ein");
                cachedTranslation.Add("@Loading...", "Lade...");
                cachedTranslation.Add("@Build the shown obstacles on the racetrack", "Baue die angezeigten Hindernisse auf die Strecke");
                cachedTranslation.Add("@Hold only SPACE to climb walls faster", "Halte NUR die Leertaste gedrückt, um schneller hoch zu klettern");
                // The no-colon variant of "@Settings:". Like the other case and punctuation
                // variants, it relies on exact matching to stay distinct.
                cachedTranslation.Add("@Settings", "Settings");
                // The question stops before the price, and "@coins" below is a separate key. A
                // price shown between them is not part of either entry.
                cachedTranslation.Add("@Do you want to buy this obstacle for", "Willst du dieses Hindernis kaufen für");
                cachedTranslation.Add("@coins", "coins");
                // The last entry. Anything added after it still runs only once, inside the same
                // null check, before the cached table is returned.
                cachedTranslation.Add("@cubes can not jump offroad", "Cubes können auf Sand nicht springen");
            }

            // Returns the cached instance itself, not a copy. Every caller, including
            // WriteOutFile, reads and shares this one dictionary.
            return cachedTranslation;
        }
    }

    // for the language File generator
	public void WriteOutFile(string path, Dictionary<string, string> alreadyTranslated)
	{
		// Collects every output line in memory and writes them all at once at the end. Nothing
		// reaches the file if an exception is thrown partway through the loop.
		List<string> fileLines = new List<string>();

		// Reading Translations here builds the table if it has not been built yet, so WriteOutFile
		// can be the first caller. Each entry produces three lines: the key with every "@"
		// removed, a translation, and an empty line. For example, "@Yes" with no match becomes
		// "Yes", "[Translation]", "". This class's own German values are never written; only
		// alreadyTranslated supplies translations. A null alreadyTranslated throws a
		// NullReferenceException on the first entry.
		foreach (KeyValuePair<string, string> pair in Translations)
		{
			// english word
			fileLines.Add(pair.Key.Replace("@", ""));

			// translation
			if (alreadyTranslated.ContainsKey(pair.Key))
			{
				// The lookup uses the original "@"-prefixed key, so alreadyTranslated must be
				// keyed the same way as Translations. Passing Translations itself would write out
				// the German values. A value containing a line break would split across lines and
				// break the three-lines-per-entry layout.
				fileLines.Add(alreadyTranslated[pair.Key]);
			} else
			{
				// Any key not found in alreadyTranslated gets this fixed placeholder line. The
				// output therefore always has exactly three lines per entry.
				fileLines.Add("[Translation]");
			}

			// empty line
			fileLines.Add("");
		}

        // File.WriteAllLines creates the file or overwrites an existing one, writes UTF-8 without
        // a byte order mark, and ends each line with the platform's newline. The blank separator
        // after the last entry is written as well.
        System.IO.File.WriteAllLines(path, fileLines.ToArray());
    }

}
