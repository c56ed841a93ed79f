/*
 * Builds, for one chosen character, a table that maps each emote button's name to that character's
 * spoken line and sound path, then answers lookups for either value. The constructor fills a
 * single nested dictionary once. GetLineForEmote and GetSoundForEmote only read that dictionary,
 * and Destroy drops it. The outer key is whatever name each widget button has at construction
 * time, so callers must pass that same string back. A lookup after Destroy, or with a name not in
 * the table, throws instead of returning a fallback.
 */
using System.Collections.Generic;

public class EmoteDefinitions
{
	/// <summary>
	/// The outer key is a button name. In every filled case the inner dictionary has exactly two
	/// keys, "text" and "snd". The field is null only after Destroy, and it is empty for characters
	/// that have no case below.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> defs;

	/// <summary>
	/// Each button's name is read once, here, so renaming a button later leaves its old name as the
	/// key. Collection initializers call Add, so if two buttons share a name the constructor throws
	/// ArgumentException. A null widget fails with NullReferenceException in every case except
	/// default, because default never touches widget.
	/// </summary>
	public EmoteDefinitions (Character character, EmotesWidget widget)
	{
		// Every character case lists the same eight buttons in the same order, with values
		// specific to that character. A new emote must be added to every case. Otherwise its
		// lookup throws only for the characters that lack it, which is easy to miss in testing.
		switch (character) {
		case Character.goldie:
			// Each inner dictionary is built with its own initializer, so no two buttons or
			// characters share a mutable inner dictionary.
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "Wassup?" },
					{ "snd", "goldie/GoldieHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "So long sucker!" },
					{ "snd", "goldie/GoldieGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "Bummer! I knew it!" },
					{ "snd", "goldie/GoldieMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "Excuseeee me!" },
					{ "snd", "goldie/GoldieApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "Thats it! You are done!" },
					{ "snd", "goldie/GoldieThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "*laughs*" },
					{ "snd", "goldie/GoldieLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "Good job..." },
					{ "snd", "goldie/GoldieWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "Thank you!" },
					{ "snd", "goldie/GoldieThanks" }
				}}
			};
			// This break is required because C# forbids falling through from one non-empty case
			// into the next.
			break;
		case Character.jack:
			// Some text values contain \n, as in "Thanks\n a lot". Both lookup methods return
			// these strings unchanged, and the line break is part of the returned text.
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "Greetings, stranger" },
					{ "snd", "jack/JackHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "The pleasure was mine" },
					{ "snd", "jack/JackGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "Well that does it!" },
					{ "snd", "jack/JackMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "My sympathies" },
					{ "snd", "jack/JackApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "Watch your step now" },
					{ "snd", "jack/JackThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "*laughs*" },
					{ "snd", "jack/JackLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "Didn't see that coming" },
					{ "snd", "jack/JackWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "Thanks\n a lot" },
					{ "snd", "jack/JackThanks" }
				}}
			};
			break;
		case Character.mike:
			// Sound paths take the form folder/FileName. Here the folder is the lower-case enum
			// member and the file name is a capitalised prefix followed by the emote, e.g.
			// "mike/MikeHello".
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "Where are you hiding?" },
					{ "snd", "mike/MikeHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "I go somewhere else" },
					{ "snd", "mike/MikeGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "Idiot Mike, idiot" },
					{ "snd", "mike/MikeMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "Mike sorry" },
					{ "snd", "mike/MikeApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "I crush you" },
					{ "snd", "mike/MikeThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "*laughs*" },
					{ "snd", "mike/MikeLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "You move good" },
					{ "snd", "mike/MikeWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "Me thanks" },
					{ "snd", "mike/MikeThanks" }
				}}
			};
			break;
		case Character.gunter:
			// The laugh line here is a full sentence rather than "*laughs*", so callers cannot
			// rely on the laugh text being the same across characters.
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "What's cracking?" },
					{ "snd", "gunter/GunterHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "Next target" },
					{ "snd", "gunter/GunterGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "Mistakes were made" },
					{ "snd", "gunter/GunterMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "Excuse me" },
					{ "snd", "gunter/GunterApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "Time for you to explode" },
					{ "snd", "gunter/GunterThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "Executing laugh track" },
					{ "snd", "gunter/GunterLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "Precisely detected" },
					{ "snd", "gunter/GunterWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "Wow, thanks a bunch" },
					{ "snd", "gunter/GunterThanks" }
				}}
			};
			break;
		case Character.alfonso:
			// Texts may hold several breaks. "Another\nvictory\nfor me" comes back as one string
			// spanning three lines.
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "How ya doing?" },
					{ "snd", "alfonso/AlfonsoHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "Have a\n good one" },
					{ "snd", "alfonso/AlfonsoGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "What a blunder" },
					{ "snd", "alfonso/AlfonsoMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "Pardon me" },
					{ "snd", "alfonso/AlfonsoApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "Another\nvictory\nfor me" },
					{ "snd", "alfonso/AlfonsoThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "*laughs*" },
					{ "snd", "alfonso/AlfonsoLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "How clever of you" },
					{ "snd", "alfonso/AlfonsoWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "Much obliged" },
					{ "snd", "alfonso/AlfonsoThanks" }
				}}
			};
			break;

		case Character.sniffy:
			// Here the folder is "sniffy" but every file name starts with "Sniffer". A sound path
			// therefore cannot be rebuilt from the enum member name alone, and the strings must be
			// kept as written.
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "Nice to\nsniff you" },
					{ "snd", "sniffy/SnifferHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "Smell you later" },
					{ "snd", "sniffy/SnifferGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "I messed that one up" },
					{ "snd", "sniffy/SnifferMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "I'm sorry" },
					{ "snd", "sniffy/SnifferApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "I'm gonna smoke you" },
					{ "snd", "sniffy/SnifferThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "*laughs*" },
					{ "snd", "sniffy/SnifferLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "Well done, venturer" },
					{ "snd", "sniffy/SnifferWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "Appreciated" },
					{ "snd", "sniffy/SnifferThanks" }
				}}
			};
			break;

		case Character.lextor:
			// Breaks can sit after punctuation or mid-phrase, as in "Apologies directed,\n at
			// you", where the second line starts with a space.
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "Your presence is detected" },
					{ "snd", "lextor/LextorHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "Our paths will part" },
					{ "snd", "lextor/LextorGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "I was out\n of order" },
					{ "snd", "lextor/LextorMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "Apologies directed,\n at you" },
					{ "snd", "lextor/LextorApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "Resistance is futile" },
					{ "snd", "lextor/LextorThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "*laughs*" },
					{ "snd", "lextor/LextorLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "Such superior computing" },
					{ "snd", "lextor/LextorWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "Thank yous are in order" },
					{ "snd", "lextor/LextorThanks" }
				}}
			};
			break;

		case Character.captain:
			// A break can also split a word, as in "How un-\nfortunate", which is returned as two
			// lines with the hyphen ending the first.
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "Pleased to meet you" },
					{ "snd", "captain/CaptainHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "Take care, explorer" },
					{ "snd", "captain/CaptainGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "How wrong\nI was" },
					{ "snd", "captain/CaptainMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "How un-\nfortunate" },
					{ "snd", "captain/CaptainApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "Your end\nis close" },
					{ "snd", "captain/CaptainThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "*laughs*" },
					{ "snd", "captain/CaptainLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "You have outplayed me" },
					{ "snd", "captain/CaptainWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "You are\ntoo kind" },
					{ "snd", "captain/CaptainThanks" }
				}}
			};
			break;

		case Character.cortana:
			// This case follows the same eight-key layout. Its sound folder matches the enum
			// member in lower case, as it does everywhere except for the "Sniffer" file prefix
			// above.
			defs = new Dictionary<string, Dictionary<string, string>> () {
				{ widget.HelloButton.name, new Dictionary<string, string> {
					{ "text", "What's up, rookie?" },
					{ "snd", "cortana/CortanaHello" }
				}},
				{ widget.GoodByeButton.name, new Dictionary<string, string> {
					{ "text", "See ya later, hesitator" },
					{ "snd", "cortana/CortanaGoodbye" }
				}},
				{ widget.MistakeButton.name, new Dictionary<string, string> {
					{ "text", "Whoops hahaahaa" },
					{ "snd", "cortana/CortanaMistake" }
				}},
				{ widget.ApologiseButton.name, new Dictionary<string, string> {
					{ "text", "Well, that sucks" },
					{ "snd", "cortana/CortanaApologize" }
				}},
				{ widget.ThreatenButton.name, new Dictionary<string, string> {
					{ "text", "Gyaarrgghh" },
					{ "snd", "cortana/CortanaThreaten" }
				}},			
				{ widget.LaughButton.name, new Dictionary<string, string> {
					{ "text", "*laughs*" },
					{ "snd", "cortana/CortanaLaugh" }
				}},			
				{ widget.WellPlayedButton.name, new Dictionary<string, string> {
					{ "text", "Awwgh, well played" },
					{ "snd", "cortana/CortanaWellPlayed" }
				}},	
				{ widget.ThanksButton.name, new Dictionary<string, string> {
					{ "text", "Cheers,\n punk" },
					{ "snd", "cortana/CortanaThanks" }
				}}
			};
			break;

		// Any Character value without its own case lands here, including an integer cast to
		// Character that matches no member.
		default:
			// An empty table lets construction succeed, but every later call to either lookup
			// method throws KeyNotFoundException, because no button name is present.
			defs = new Dictionary<string, Dictionary<string, string>> () {
			};
			break;

		}
	}

	/// <summary>
	/// Releases the table by setting the reference to null. Nothing can refill it, so the instance
	/// cannot be used afterwards. Calling Destroy a second time just assigns null again.
	/// </summary>
	public void Destroy() {
		// After this assignment, both lookup methods throw NullReferenceException on their first
		// indexer access instead of returning a value.
		defs = null;
	}

	/// <summary>
	/// Returns the display line for a button name by doing two indexer lookups: first by the button
	/// name, then by the fixed key "text". For the captain table, the hello button's name yields
	/// "Pleased to meet you".
	/// </summary>
	public string GetLineForEmote(string emoteName) {
		// A name missing from the table throws KeyNotFoundException, and a null emoteName throws
		// ArgumentNullException from the dictionary. The inner "text" lookup cannot fail for any
		// table the constructor builds.
		return defs [emoteName] ["text"];
	}

	/// <summary>
	/// Returns the sound path by the same route as GetLineForEmote, using the "snd" key instead. It
	/// returns only the relative path string and loads nothing. For the captain hello button it
	/// gives "captain/CaptainHello".
	/// </summary>
	public string GetSoundForEmote(string emoteName) {
		// This fails on the same inputs as GetLineForEmote: an unknown name, a null name, an empty
		// default table, or a call after Destroy.
		return defs [emoteName] ["snd"];
	}
}
