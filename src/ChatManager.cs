/*
 * Runs the chat panel: collects typed input, sends plain messages to the network or raises
 * ChatCommandExec for lines starting with '/', and shows incoming lines in a fixed pool of text
 * rows. Update drives a small state machine over isPanelVisible and isPanelFadingOut: Return opens
 * the panel, sends or closes it, or cancels a pending fade, and Tab switches between all and team
 * chat. AddChatLine censors each line, word-wraps it with splitLine and charWidth using
 * per-character widths, and addText shifts older rows up. refreshPanelVisible pushes the current
 * state to the animations, canvas, scroll position and the All:/Team: label after each change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChatManager : MonoBehaviour
{
    public delegate void ChatCommandExecEvent(string[] args);
    /// <summary>
    /// Raised with the words of a '/' line, leading slash removed; ChatCommands subscribes to it.
    /// </summary>
    public event ChatCommandExecEvent ChatCommandExec;


    [Header("Settings")]
    [SerializeField] int maxLines = 50;
    /// <summary>
    /// Vertical distance between rows, also used to size the scroll content.
    /// </summary>
    [SerializeField] float chatLinesSpacing = 40;
    /// <summary>
    /// Seconds the panel stays up in fade mode before it hides.
    /// </summary>
    [SerializeField] float fadeOutAfter = 4;

    /// <summary>
    /// Whether sent messages go to everyone; it is forced to true whenever there are fewer than two
    /// teams.
    /// </summary>
    private bool isGlobalChat = true;

    [Space, Header("References")]
    [SerializeField] TMP_InputField inputField;
    [SerializeField] ElvizoAnim[] animsVisible;
    [SerializeField] Canvas parentCanvas;
    [SerializeField] RectTransform scrollContent;
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] TextMeshProUGUI textPreInput;

    [Space, Header("Prefabs")]
    [SerializeField] GameObject chatLinePrefab;

    
    Network network;
    /// <summary>
    /// Rows ordered newest first: lines[0] is the bottom row.
    /// </summary>
    private TextMeshProUGUI[] lines;

    private bool isPanelVisible;
    /// <summary>
    /// True while the panel is shown only to display new lines, with input unfocused and a hide
    /// timer running.
    /// </summary>
    private bool isPanelFadingOut;
    private float fadeOutCounter;


    /// <summary>
    /// Inspector values indexed by ASCII code. Start turns each non-zero entry n into 1/n, the
    /// fraction of a row that one such character takes; for example, 50 becomes 0.02. Zero entries
    /// get characterMaxWidth.
    /// </summary>
    [SerializeField] float[] characterWidths;
    /// <summary>
    /// The largest converted width, used for characters whose entry is zero.
    /// </summary>
    private float characterMaxWidth;

    private ProfanityFilter.ProfanityFilter profanityFilter;

    void Start()
    {

        profanityFilter = new ProfanityFilter.ProfanityFilter();

        network = FindObjectOfType<Network>();
        network.ChatManager = this;


        lines = new TextMeshProUGUI[maxLines];
        scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, maxLines * chatLinesSpacing);

        // Row i is placed i spacings down from the top but stored at index maxLines-1-i, so with
        // 50 rows the top object is lines[49] and the bottom one is lines[0].
        for (int i = 0; i < maxLines; i++)
        {
            GameObject obj = Instantiate(chatLinePrefab, scrollContent);
            lines[lines.Length - i - 1] = obj.GetComponentInChildren<TextMeshProUGUI>();
            lines[lines.Length - i - 1].text = "";
            obj.transform.localPosition = new Vector3(0, (chatLinesSpacing * -0.5f) + (i*chatLinesSpacing * -1), 0);
        }

        inputField.text = "";
        isPanelVisible = false;

        refreshPanelVisible();

        // Keeps the raw values so the second pass can still find the zero entries after the first
        // pass has overwritten the others.
        float[] __characterWidths = new float[characterWidths.Length];

        for (int i = 0; i < characterWidths.Length; i++)
        {
            __characterWidths[i] = characterWidths[i];
            if(__characterWidths[i] != 0)
            {
                characterWidths[i] = 1f/__characterWidths[i];
                if(characterWidths[i] > characterMaxWidth)
                {
                    characterMaxWidth = characterWidths[i];
                }
            }
        }

        // Runs only after the maximum is known, so every zero entry takes the widest width.
        for (int i = 0; i < characterWidths.Length; i++)
        {
            if (__characterWidths[i] == 0)
            {
                characterWidths[i] = characterMaxWidth;
            }
        }

    }

    void Update()
    {
        
        // toggle chatpanel
        if(Input.GetKeyDown(KeyCode.Return) && !Network.IsTutorial)
        {
            // Return has three cases. When the panel is hidden, it opens and focuses the input.
            // When it is visible for typing, it sends the text, or hides the panel if the input is
            // empty. When it is fading, it re-focuses the input and stops the timer.
            if (!isPanelVisible)
            {
                if(ServerInfo.AmountOfTeams < 2)
                {
                    isGlobalChat = true;
                }

                isPanelVisible = true;
                refreshPanelVisible();

                EventSystem.current.SetSelectedGameObject(inputField.gameObject);
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                inputField.OnPointerClick(pointer);

            }else
            if (isPanelVisible && !isPanelFadingOut)
            {
                if(inputField.text.Length == 0)
                {
                    isPanelVisible = false;
                    refreshPanelVisible();
                }
                else
                {
                    string text = inputField.text;
                    // Input made only of spaces is dropped, but the field is still cleared.
                    if(text.Replace(" ", "").Length > 0)
                    {
                        if(text.StartsWith("/"))
                        {
                            ChatCommandExec.Invoke(text.Substring(1).Split(' '));
                        }
                        else
                        {
                            network.SendChatMessage(Network.OwnID, this.isGlobalChat, text);
                        }
                    }
                    inputField.text = "";

                    // Outside the GAME state the field stays focused for more typing; in game, the
                    // panel switches to fade mode and releases focus so play input is no longer
                    // captured by the field.
                    if(network.State != GameState.GAME)
                    {
                        EventSystem.current.SetSelectedGameObject(inputField.gameObject);
                        PointerEventData pointer = new PointerEventData(EventSystem.current);
                        inputField.OnPointerClick(pointer);
                    }
                    else
                    {
                        isPanelVisible = true;
                        isPanelFadingOut = true;
                        fadeOutCounter = 0;
                        refreshPanelVisible();
                        EventSystem.current.SetSelectedGameObject(null);
                    }
                    


                }
            }else
            if (isPanelVisible && isPanelFadingOut)
            {
                isPanelFadingOut = false;
                EventSystem.current.SetSelectedGameObject(inputField.gameObject);
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                inputField.OnPointerClick(pointer);
            }
        }

        // change chat normal/global
        if (isPanelVisible && !isPanelFadingOut)
        {
            // Tab toggles only when there are two or more teams; otherwise it resets to all chat.
            if(Input.GetKeyDown(KeyCode.Tab))
            {
                if(ServerInfo.AmountOfTeams >= 2)
                {
                    isGlobalChat = !isGlobalChat;
                }
                else
                {
                    isGlobalChat = true;
                }
                
                refreshPanelVisible();
            }
        }


        // fadeout
        if (isPanelFadingOut)
        {
            // The panel hides after fadeOutAfter seconds (4 by default) unless Return cancels the
            // fade first.
            fadeOutCounter += Time.deltaTime;
            if(fadeOutCounter >= fadeOutAfter)
            {
                isPanelFadingOut = false;
                isPanelVisible = false;
                refreshPanelVisible();
                fadeOutCounter = 0;
            }
        }


    }

    /// <summary>
    /// Reports whether the input field currently has focus.
    /// </summary>
    public bool IsTyping
    {
        get
        {
            return inputField.isFocused;
        }
    }

    /// <summary>
    /// Applies isPanelVisible and isGlobalChat to the UI, changing only the animations whose state
    /// differs. Setting the scroll position to 0 shows the newest, bottom rows.
    /// </summary>
    private void refreshPanelVisible()
    {
        for (int i = 0; i < animsVisible.Length; i++)
        {
            if(animsVisible[i].Visible != isPanelVisible)
            {
                animsVisible[i].Visible = isPanelVisible;
            }
        }

        parentCanvas.enabled = isPanelVisible;

        if(isPanelVisible)
        {
            scrollRect.verticalNormalizedPosition = 0;
        }


        textPreInput.text = this.isGlobalChat ? "All:" : "Team:";
    }


    /// <summary>
    /// Inserts a message at the bottom. Existing rows move up by the number of wrapped pieces, and
    /// the pieces are written so the first one ends up highest. For example, with two pieces,
    /// lines[2..] take the old lines[0..], lines[1] gets piece 0 and lines[0] gets piece 1. An
    /// empty message wraps to no pieces and changes nothing.
    /// </summary>
    private void addText(string line)
    {
        string[] wrappedLines = splitLine(line);


        for (int i = lines.Length - 1; i >= wrappedLines.Length; i--)
        {
            lines[i].text = lines[i - wrappedLines.Length].text;
        }

        for (int i = 0; i < wrappedLines.Length; i++)
        {
            lines[wrappedLines.Length - 1 - i].text = wrappedLines[i];
        }
    }

    /// <summary>
    /// Wraps by width, where 1 is a full row. Widths are summed, and when adding a character brings
    /// the sum to 1 or more, the text before that character becomes a row and the character starts
    /// the next one; the final piece is added at the last character. For example, with every width
    /// 0.3, 'abcd' gives 'abc' then 'd'.
    /// </summary>
    private string[] splitLine(string line)
    {

        List<string> returnLines = new List<string>();

        float totalLength = 0;
        int lastSplitIndex = 0;
        for (int i = 0; i < line.Length; i++)
        {
            float cWidth = charWidth(line.Substring(i, 1)) + totalLength;

            if(cWidth >= 1)
            {
                returnLines.Add(line.Substring(lastSplitIndex, i-lastSplitIndex));
                totalLength = 0;
                lastSplitIndex = i;
                if(i == line.Length - 1)
                {
                    returnLines.Add(line.Substring(i));
                }
            }else 
            {
                if(i == line.Length - 1)
                {
                    returnLines.Add(line.Substring(lastSplitIndex));
                    totalLength = 0;
                    lastSplitIndex = i;
                }else
                {
                    totalLength = cWidth;
                }
            }
        }

        return returnLines.ToArray();

    }

    /// <summary>
    /// Looks up a single character by its ASCII byte. .NET's ASCII encoding turns non-ASCII
    /// characters into '?', so they get the width of '?'. The array therefore needs at least 128
    /// entries.
    /// </summary>
    private float charWidth(string character)
    {
        if(character.Length == 1)
        {
            var asciiBytes = Encoding.ASCII.GetBytes(character);
            float len = characterWidths[asciiBytes[0]];
            return len;
        }

        return characterMaxWidth;
    }

    /// <summary>
    /// Every shown line passes through here, including network messages and ChatCommands' system
    /// lines. It plays a sound, censors with '*', and prefixes '[Team] ' for team messages. A
    /// hidden panel is shown in fade mode without taking focus; a visible panel is left as it is.
    /// </summary>
    public void AddChatLine(PlayerInfo playerSending, bool isGlobalMessage, string message)
    {
        AudioManager.Play("Chat_Message");
        message = profanityFilter.CensorString(message, '*');
        Debug.Log("Chat: " + message);
        addText((isGlobalMessage ? "" : "[Team] ") + playerSending.playername + ": " + message);

        if(!isPanelVisible)
        {
            isPanelVisible = true;
            isPanelFadingOut = true;
            fadeOutCounter = 0;
            refreshPanelVisible();
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
}
