namespace Assets.Scripts.Rules
{
    using Assets.Scripts.Services;
    using log4net;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Rule set for Keypad ruleset
    /// </summary>
    public class KeypadRuleSet : AbstractRuleSet
    {
        /// <summary>
        /// List of lists of buttons in the order they have to be pressed
        /// </summary>
        public List<List<string>> PrecedenceLists;

        /// <summary>
        /// List of lists of the file names of the buttons in the order they have to be pressed
        /// </summary>
        public List<List<string>> FileNames;

        /// <summary>
        /// For serialization
        /// </summary>
        public KeypadRuleSet()
        {
            this.PrecedenceLists = new List<List<string>>();
            this.FileNames = new List<List<string>>();
        }

        protected static ILog Logger = LogManager.GetLogger(typeof(KeypadRuleSet));

        /// <summary>
        /// Get the random button list
        /// </summary>
        /// <returns></returns>
        public int GetPListIndex()
        {
            // Index in [0, Count). It is 0 when there are no lists, which makes the later indexing
            // throw.
            return UnityEngine.Random.Range(0, this.PrecedenceLists.Count);
        }

        /// <summary>
        /// Returns the symbols
        /// </summary>
        /// <param name="index"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        public List<string> GetSymbols(int index, int size)
        {
            // Works on a copy so that the removals below leave the stored precedence list intact.
            List<string> pList = new List<string>(this.PrecedenceLists[index]);

            List<string> fileNames = new List<string>();

            // Draws without replacement, so the result has size distinct symbols. size must not
            // exceed the list length, or the indexer throws once the copy is empty.
            for (int i = 0; i < size; i++)
            {
                int n = UnityEngine.Random.Range(0, pList.Count);
                fileNames.Add(pList[n]);
                pList.RemoveAt(n);
            }

            return fileNames;
        }

        /// <summary>
        /// Returns whether the button can be pushed
        /// </summary>
        /// <param name="index">The index of the rule.</param>
        /// <param name="buttonIndex">The index of the button the player is trying to push.</param>
        /// <param name="buttons">The list of buttons.</param>
        /// <returns>Whether the button can be pushed.</returns>
        public bool ButtonPushed(int index, int buttonIndex, KeypadButton[] buttons)
        {
            // Get the ordered list of symbols for this ruleset
            var pList = this.PrecedenceLists[index];

            var testButton = buttons[buttonIndex];

            // Gives -1 when the pressed symbol is not in this list.
            var val = pList.IndexOf(testButton.GetText());

            Logger.DebugFormat("Keypad button {0} symbol {1} pressed Precedence list: {2}", buttonIndex, testButton.Text.text, string.Join(", ", pList.ToArray()));

            // Check to see if any buttons are in the wrong order
            foreach (var button in buttons)
            {
                var i = pList.IndexOf(button.GetText());

                // The press is rejected if any button that is not already held down ranks earlier
                // in the list. The pressed button has i == val and never blocks itself. A button
                // whose symbol is missing from the list gets -1 and blocks every listed press.
                if (!button.IsStayingDown && i < val)
                {
                    Logger.DebugFormat("Keypad button {0} pressed before {1}", testButton.Text.text, button.Text.text);
                    return false;
                }
            }

            return true;
        }
    }
}
