/*
 * Runs a popup that asks for a replay name and hands it to whoever subscribed to
 * ReplayNameEntered. Start scales the panel to targetScale and clears the error text. The OK
 * button either raises the event with the typed name and closes the panel, or shows a translated
 * error that resetErrorText clears three seconds later. Closing shrinks the panel's X and Y to
 * zero while leaving Z at targetScale. It then destroys the GameObject once the mover's ScaleTime
 * plus 0.03 seconds has passed, so the shrink can play out first.
 */
using UnityEngine;
using TMPro;


namespace Replay
{
    public class StoreReplayDialog : MonoBehaviour
    {
        // ======================================================================
        // ============================ INSPECTOR VISIBLE =======================
        // ======================================================================
        #region INSPECTOR_VISIBLE

        [Header("References")]
        [SerializeField] private ElvizoAnim selfPanelAnim = default;
        /// <summary>
        /// Only its Text is read: any non-empty value counts as a valid replay name, so a name made
        /// only of spaces still passes.
        /// </summary>
        [SerializeField] private ElvizoMenuInputField inputField = default;
        /// <summary>
        /// Shows the error message; the TextMeshPro on the same object is also cleared directly in
        /// Start.
        /// </summary>
        [SerializeField] private ElvizoAnim errorTextAnim = default;

        [Header("Settings")]
        [SerializeField] private float targetScale = 0.4f;

        #endregion
        // ======================================================================
        // ============================ INSPECTOR VISIBLE =======================
        // ======================================================================



        // ======================================================================
        // ============================ INTERNAL FIELDS =========================
        // ======================================================================
        #region internal fields

        public delegate void ReplayNameEnteredEvent(string replayName);
        /// <summary>
        /// Raised with the entered name just before the panel closes; with no subscribers the
        /// null-conditional Invoke does nothing and the name is dropped.
        /// </summary>
        public event ReplayNameEnteredEvent ReplayNameEntered;

        #endregion
        // ======================================================================
        // ============================ INTERNAL FIELDS =========================
        // ======================================================================



        // ======================================================================
        // ================================== UNITY =============================
        // ======================================================================
        #region UNITY

        void Start()
        {
            selfPanelAnim.Scale = new Vector3(targetScale, targetScale, targetScale);
            errorTextAnim.Text = "";
            // Clears the TextMeshPro text directly as well as through the animator's Text
            // property.
            errorTextAnim.GetComponent<TextMeshPro>().text = "";
        }

        void Update()
        {

        }

        #endregion
        // ======================================================================
        // ================================== UNITY =============================
        // ======================================================================



        // ======================================================================
        // ================================== FUNCTIONS (PUBLIC) ================
        // ======================================================================
        #region FUNCTIONS PUBLIC

        /// <summary>
        /// Close the Popup panel after some time.
        /// </summary>
        public void ClosePanel()
        {
            // Size auf null skalieren
            selfPanelAnim.Scale = new Vector3(0f, 0f, targetScale);

            // Nach dem Smootheren Zeitraum Deletet sich das Panel dann 
            Destroy(this.gameObject, selfPanelAnim.GetComponent<ElvizoAnimMover>().ScaleTime + 0.03f);
        }


        /// <summary>
        /// Ok button from the popup is clicked. Send event with the new replay name to the handler.
        /// </summary>
        public void ButtonOkClick()
        {
            // Empty input never raises the event; any length above zero is accepted.
            if (inputField.Text.Length > 0)
            {
                // Event senden
                ReplayNameEntered?.Invoke(inputField.Text);

                // Panel Close Button Controls
                ClosePanel();
            }
            else
            {
                errorTextAnim.Text = GenLanguage.Translate("Faulty replay name");
                // Invoke by method name calls resetErrorText after three seconds; renaming that
                // method without changing this string would silently stop the reset.
                this.Invoke("resetErrorText", 3.0f);
            }

        }

        void resetErrorText()
        {
            errorTextAnim.Text = "";
        }

        #endregion
        // ======================================================================
        // ================================== FUNCTIONS (PUBLIC) ================
        // ======================================================================
    }
}
