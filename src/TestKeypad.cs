/*
 * A test keypad that labels its buttons with successive pages of SymbolPool symbols and turns to
 * the next page on every button press. It counts as locked once the bomb has detonated.
 */
using UnityEngine;

public class TestKeypad : BombComponent, IButtonParent {
	public KeypadButton[] buttons;

	private int symbolIndex;

	protected override void Start () {
		symbolIndex = 0;
		for (int i = 0; i < buttons.Length; i++) {
			KeypadButton button = buttons[i];

			button.ParentComponent = this;
			button.ButtonIndex = i;
		}

		ShowNextSymbols();
	}

	private void ShowNextSymbols() {
		for (int i = 0; i < buttons.Length; i++) {
			if (symbolIndex < SymbolPool.Symbols.Count) {
				buttons[i].Text.text = SymbolPool.Symbols[symbolIndex];
				symbolIndex++;
			} else {
				buttons[i].Text.text = string.Empty;
			}
		}

		// With 4 buttons and 10 symbols the pages are 0–3, then 4–7, then 8–9 plus two blanks,
		// after which the index restarts.
		if (symbolIndex >= SymbolPool.Symbols.Count) {
			symbolIndex = 0;		// Loops the symbol pool.
		}
	}

	public bool ButtonDown(int index) {
		ShowNextSymbols();
		return false;
	}

	public bool ButtonUp(int index) {
		return false;
	}

	public bool IsLocked() {
        return this.Bomb.HasDetonated;
    }
}
