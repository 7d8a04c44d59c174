/*
 * Builds six Keypad lists, each an independent shuffle of the whole symbol pool cut to seven, so a
 * symbol may appear in several lists. File names are stored index for index.
 */
namespace Assets.Scripts.Rules
{
    using System.Collections.Generic;

    /// <summary>
    /// Draws the Keypad precedence lists from the symbol pool.
    /// </summary>
    public class KeypadRuleSetGenerator : AbstractRuleSetGenerator
    {
        private const int NUM_LISTS = 6;

        private const int LIST_SIZE = 7;

        protected override AbstractRuleSet CreateRules(bool useDefault)
        {
            var rules = new KeypadRuleSet();

            for (int i = 0; i < NUM_LISTS; i++)
            {
                var symbols = new List<string>(SymbolPool.Symbols);
                symbols.Shuffle(this.rand);
                // The pool must hold at least seven symbols, or RemoveRange throws.
                symbols.RemoveRange(LIST_SIZE, symbols.Count - LIST_SIZE);

                rules.PrecedenceLists.Add(symbols);
                rules.FileNames.Add(symbols.ConvertAll(SymbolPool.GetFileName));
            }

            return rules;
        }
    }
}
