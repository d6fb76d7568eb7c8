/*
 * Animates text changes one character at a time, at ciffersPerSecond characters per second. When
 * the new text extends the current one, only the new tail is typed on. Otherwise characters are
 * removed from the end until the text equals the new one or is empty; in the empty case the whole
 * new text is then typed.
 */
using UnityEngine;

public class ElvizoAnimTextCifferer : GenAnim
{
    public override bool ImplText => true;

    public float ciffersPerSecond = 1f;
    
    private string remainText = "";

    private bool justIncrement = false;
    private bool firstRemove = false;
    
    private float s = 0f;
    
    public override void SetText(string text)
    {
        string elemText = AnimElemHandler.Text;
        if (elemText.Length == 0 || text.StartsWith(elemText))
        {
            justIncrement = true;
            if (text.StartsWith(elemText))
            {
                // For example, current "Sco" and new "Score" leave "re" to type. Identical text
                // leaves nothing to type, and the method returns without animating.
                remainText = text.Substring(elemText.Length);
            }
            s = 0f;
            if (remainText.Length == 0)
            {
                justIncrement = false;
                return;
            }
        }
        else
        {
            firstRemove = true;
            justIncrement = false;
            s = 0f;
            remainText = text;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (justIncrement)
        {
            s += Time.deltaTime * ciffersPerSecond;
            // The accumulated time may cover several characters in one frame, so the loop emits
            // one character per whole unit.
            while (s > 1f)
            {
                s -= 1;
                if (remainText.Length >= 1)
                {
                    AnimElemHandler.Text += remainText.Substring(0, 1);
                    remainText = remainText.Substring(1);
                }

                if (remainText.Length == 0)
                {
                    justIncrement = false;
                }
            }
        }
        else if(firstRemove)
        {
            s += Time.deltaTime * ciffersPerSecond;
            while (s > 1f)
            {
                s -= 1;
                if (AnimElemHandler.Text.Length > 0)
                {
                    AnimElemHandler.Text = AnimElemHandler.Text.Substring(0, AnimElemHandler.Text.Length - 1);
                }
                // Deleting stops early only on an exact match: "Hello" to "Hell" removes one
                // character, but "Hello" to "Help" clears everything and then retypes "Help".
                if (AnimElemHandler.Text == remainText)
                {
                    firstRemove = false;
                    break;
                }else if (AnimElemHandler.Text.Length == 0)
                {
                    justIncrement = true;
                    firstRemove = false;
                }
            }
        }
    }
}
