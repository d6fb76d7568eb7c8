/*
 * Shows a server-wide message by sliding a panel down, filling in the text, then clearing the text
 * and sliding the panel back up. Start registers the component with the network singleton and
 * parks the panel in its up position. ShowText starts the timed sequence and returns without
 * waiting for it.
 */
using UnityEngine;
using System;
using TMPro;
using System.Threading.Tasks;

public class GUIGlobalServerMessage : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private ElvizoAnim animPanel;
    [SerializeField] private Transform panelPosUp;
    [SerializeField] private Transform panelPosDown;
    [SerializeField] private ElvizoAnim animText;

    private Task runningServerMsg;


    void Start()
    {
        Network.Inst.GUIGlobalServerMessages.Add(this);

        animPanel.transform.localPosition = panelPosUp.localPosition;
        animPanel.LocalPosition = panelPosUp.localPosition;
        animText.Text = "";
    }

    void Update()
    {
        
    }

    public void ShowText(string text)
    {
        Task newServerMsg = showHideText(text);
        runningServerMsg = newServerMsg;
    }
    private async Task showHideText(string text)
    {
        animPanel.LocalPosition = panelPosDown.localPosition;

        await Task.Delay(600);

        animText.Text = text;

        // The text stays visible for 16 seconds (5 × 3200 ms) between the two 600 ms panel moves.
        await Task.Delay(5 * 3200);

        animText.Text = "";

        await Task.Delay(600);

        animPanel.LocalPosition = panelPosUp.localPosition;
    }
}
