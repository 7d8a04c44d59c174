/*
 * Reveals a TextMeshPro text one character at a time in a coroutine, playing a key sound for each
 * character with slightly randomised delays. On Awake the existing text becomes FullText and the
 * display is cleared. TypeText computes every delay in advance, returns the total duration and
 * starts the reveal.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class TypewrittenText : MonoBehaviour
{
	public float LetterDuration = 0.08f;

	public float MaxRandomDurationModifier = 0.02f;

	protected TextMeshPro textMesh;

	protected Coroutine routine;

	protected float[] letterDurations;

	protected string fullText;

	public string FullText
	{
		get
		{
			return fullText;
		}
		set
		{
			// Setting a new text stops any reveal in progress but leaves the partly typed text on
			// screen.
			Cancel();
			fullText = value;
		}
	}

	private void Awake()
	{
		textMesh = GetComponent<TextMeshPro>();
		fullText = textMesh.text;
		textMesh.text = string.Empty;
	}

	[ContextMenu("Type Text")]
	public float TypeText(float delay = 0f)
	{
		float totalDuration = 0f;
		letterDurations = new float[fullText.Length];
		for (int i = 0; i < letterDurations.Length; i++)
		{
			// Each delay is LetterDuration plus up to MaxRandomDurationModifier either way; the
			// defaults give 0.06 to 0.10 s per letter.
			float letterDuration = LetterDuration + Random.Range(-1f, 1f) * MaxRandomDurationModifier;
			letterDurations[i] = letterDuration;
			totalDuration += letterDuration;
		}
		textMesh.text = string.Empty;
		routine = StartCoroutine(TypeRoutine(delay));
		// The returned total does not include the start delay.
		return totalDuration;
	}

	protected System.Collections.IEnumerator TypeRoutine(float delay)
	{
		char[] characters = fullText.ToCharArray();
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		for (int i = 0; i < characters.Length; i++)
		{
			textMesh.text += characters[i];
			PlaySound();
			yield return new WaitForSeconds(letterDurations[i]);
		}
		routine = null;
	}

	public void Cancel(bool clearText = false)
	{
		if (routine != null)
		{
			StopCoroutine(routine);
		}
		if (clearText)
		{
			textMesh.text = string.Empty;
		}
	}

	public void ImmediatelyShowText()
	{
		Cancel();
		// Stops the reveal first so the coroutine cannot append characters after the full text is
		// shown.
		textMesh.text = FullText;
	}

	public void PlaySound()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("TypewriterKey", base.transform);
	}
}
