/*
 * Fills a scroll view with one row per lobby and keeps those rows in step with the latest lobby
 * list. SetData only queues a record; the next Update applies the whole queue, writing each record
 * into the row at its position in the queue, creating rows as needed and then destroying rows that
 * batch did not write. A complete list therefore has to be queued within one frame, starting from
 * the first record. A loading animation shows until the first data arrives. JoinButtonsClickable
 * enables or disables every row's join button, including rows created later, and a click on a row
 * passes its lobby name and password to matchmakingLobby.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MenuServerBrowser : MonoBehaviour
{
    //fields
    [Header("Prefabs")]
    [SerializeField] private GameObject prefabServerElement = default;

    [Space]
    [Header("References")]
    [SerializeField] LoadingAnimation loadingAnimation = default;
    [SerializeField] ElvizoAnim loadingAnimAnim = default;
    [SerializeField] Transform loadingAnimPosVis = default;
    [SerializeField] Transform loadingAnimPosInvis = default;
    [SerializeField] ElvizoMenuScrollview scrollView = default;
    [SerializeField] private MatchmakingLobby matchmakingLobby = default;

    /// <summary>
    /// Rows in the same order as they appear in the scroll view; a row's position here is the queue
    /// position it receives.
    /// </summary>
    private List<MenuServerBrowserElement> instElements = new List<MenuServerBrowserElement>();

    /// <summary>
    /// Records queued by SetData and applied together on the next Update.
    /// </summary>
    List<ServerBrowserElData> fillData = new List<ServerBrowserElData>();

    private bool joinButtonsClickable = true;

    private void Start()
    {
        loadingAnimation.IsLoading = true;
        loadingAnimAnim.LocalPosition = loadingAnimPosVis.localPosition;
    }

    void Update()
    {
        //Fill data
        if (fillData.Count > 0)
        {
            for (int i = 0; i < fillData.Count; i++)
            {
                // The row chosen is the record's position in the queue; the index passed to
                // SetData is not stored.
                setDataPrivate(i, fillData[i].curPlayers, fillData[i].maxPlayers, fillData[i].curRound, fillData[i].amountRounds, fillData[i].lobbyName, fillData[i].password);
            }
            // Replaced by a new list so the batch just applied is not processed again.
            fillData = new List<ServerBrowserElData>();

            //DeleteTooMuchElements
            DeleteTooMuchElements();
        }
    }

    //private Methods
    private void setDataPrivate(int index, int curPlayers, int maxPlayers, int curRound, int amountRounds, string lobbyName, string password)
    {
        //Turn off waiting indicator
        if (loadingAnimation.IsLoading)
        {
            loadingAnimation.IsLoading = false;
            loadingAnimAnim.LocalPosition = loadingAnimPosInvis.localPosition;
        }

        //Instanciate missing elements
        while (index >= instElements.Count)
        {
            createNewElement();
        }

        //Settings
        if (index == 0)
        {
            // The first record of a batch clears every mark, so only rows written by this batch
            // survive the cleanup.
            for (int i = 0; i < instElements.Count; i++)
            {
                instElements[i].WasTouched = false;
            }
        }
        instElements[index].WasTouched = true;
        instElements[index].CurrentPlayers = curPlayers;
        instElements[index].MaxmimumPlayers = maxPlayers;
        instElements[index].CurrentRound = curRound;
        instElements[index].AmountOfRounds = amountRounds;
        instElements[index].ServerName = lobbyName;
        instElements[index].Password = password;

    }

    //public Methods

    public void SetData(int index, int curPlayers, int maxPlayers, int curRound, int amountRounds, string lobbyName, string password)
    {

        ServerBrowserElData newData = new ServerBrowserElData();
        newData.curPlayers = curPlayers;
        newData.maxPlayers = maxPlayers;
        newData.curRound = curRound;
        newData.amountRounds = amountRounds;
        newData.lobbyName = lobbyName;
        newData.password = password;

        fillData.Add(newData);
    }

    public void DeleteTooMuchElements()
    {
        for (int i = 0; i < instElements.Count; i++)
        {
            // The row is removed from the scroll view before being destroyed, and i is stepped
            // back because RemoveAt shifts the next row into this slot.
            if (!instElements[i].WasTouched)
            {
                scrollView.RemoveElement(instElements[i].transform);
                Destroy(instElements[i].gameObject);
                instElements.RemoveAt(i);
                i--;
            }
        }
    }

    public void ServerClicked(MenuServerBrowserElement server)
    {
        matchmakingLobby.SetServerBrowserConnectData(server.ServerName, server.Password);
    }

    void createNewElement()
    {
        //Instantiate
        GameObject instObj = Instantiate(prefabServerElement, scrollView.transform);
        MenuServerBrowserElement inst = instObj.GetComponent<MenuServerBrowserElement>();

        //Settings
        inst.MenuServerBrowser = this;
        // New rows take the current clickable state, so disabling join buttons also covers rows
        // created afterwards.
        inst.Clickable = JoinButtonsClickable;
        scrollView.AddElement(instObj.transform);

        //Add to list
        instElements.Add(inst);
    }

    public bool JoinButtonsClickable
    {
        get { return joinButtonsClickable; }
        set 
        {
            bool wasClickableOld = joinButtonsClickable;
            joinButtonsClickable = value;
            // Rows are updated only when the value actually changes.
            if(joinButtonsClickable != wasClickableOld)
            {
                for (int i = 0; i < instElements.Count; i++)
                {
                    instElements[i].Clickable = joinButtonsClickable;
                }
            }
        }
    }
}

/// <summary>
/// Plain record holding one queued lobby entry until Update writes it into a row.
/// </summary>
public class ServerBrowserElData
{
    public int curPlayers;
    public int maxPlayers;
    public int curRound;
    public int amountRounds;
    public string lobbyName;
    public string password;
}
