/*
 * Keeps a static in-memory list of profiles loaded from ./profiles, plus the profile chosen for
 * each of four splitscreen slots. Every public member calls init first. On its first successful
 * run, init creates the folder, seeds profile 0 with a default keyboard mapping if its file is
 * absent, and loads each file that parses as a valid profile. Changes are written straight back:
 * profiles to ./profiles/<id>.prf and slot choices to curSelProfiles.prf.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SplitscreenProfilesManager : MonoBehaviour
{
	public const string folderRoot = "./";
	private const string fileEnding = "prf";

	private const string curSelProfilesFilepath = "./profiles/curSelProfiles.prf";

	static List<SplitscreenProfile> profiles = new List<SplitscreenProfile>();

	/// <summary>
	/// Set only after loading finishes, so an exception during loading leaves init to run again on
	/// the next call.
	/// </summary>
	static bool inited = false;
	static void init()
	{
		if (!inited)
		{
            if (!Directory.Exists("./profiles"))
            {
                Directory.CreateDirectory("./profiles");
            }
            // Seeds profile 0 and its input file only when 0.prf is missing; an existing profile 0
            // is left as it is.
            if (!File.Exists("./profiles/0.prf"))
			{
				File.WriteAllLines("./profiles/0.prf", new string[] { "0=ProfileFile", "1=0", "2=Default" });
                Directory.CreateDirectory("./profiles/0");
                File.WriteAllLines("./profiles/0/inputs.inp", new string[] {
                    "Device|-1",
"Scroll Up|Mouse ScrollWheel|0,00000|0,00000",
"Scroll Down|Mouse ScrollWheel|0,00000|0,00000",
"Confirm Button|Keyboard_Return|0,00000|0,00000",
"Back Button|Keyboard_Backspace|0,00000|0,00000",
"Move Forward|kc_w|0,00000|0,00000",
"Move Backwards|kc_s|0,00000|0,00000",
"Move Left|kc_a|0,00000|0,00000",
"Move Right|kc_d|0,00000|0,00000",
"Turn Left|Keyboard_ArrowLeft|0,00000|0,00000",
"Turn Right|Keyboard_ArrowRight|0,00000|0,00000",
"Jump|Keyboard_Space|0,00000|0,00000",
"Reset Start|Keyboard_Del|0,00000|0,00000",
"Reset Checkpoint|kc_r|0,00000|0,00000",
"Build Move Forward|kc_w|0,00000|0,00000",
"Build Move Backwards|kc_s|0,00000|0,00000",
"Build Move Left|kc_a|0,00000|0,00000",
"Build Move Right|kc_d|0,00000|0,00000",
"Build Look Up|kc_5|0,00000|0,00000",
"Build Look Down|kc_5|0,00000|0,00000",
"Build Look Left|kc_5|0,00000|0,00000",
"Build Look Right|kc_5|0,00000|0,00000",
"Menu Up||0,00000|0,00000",
"Menu Down||0,00000|0,00000",
"Menu Left||0,00000|0,00000",
"Menu Right||0,00000|0,00000",
"Build Move Up|Keyboard_Space|0,00000|0,00000",
"Build Move Down|Keyboard_LeftShift|0,00000|0,00000",
"Build Turn Obstacle L|Mouse ScrollWheel|0,00000|0,10000",
"Build Turn Obstacle R|Mouse ScrollWheel|0,00000|-0,10000",
"Build Grid Snap|Keyboard_LeftCtrl|0,00000|0,00000",
"Honk|kc_f|0,00000|0,00000",
"Skill|kc_s|0,00000|0,00000",
"Escape||0,00000|0,00000",
"Look Back|Keyboard_LeftShift|0,00000|0,00000",
"Emote|kc_e|0,00000|0,00000",
"Fly Fast|Keyboard_LeftCtrl|0,00000|0,00000",
"Building Ping|kc_g|0,00000|0,00000"});

            }

            // Every file in ./profiles is parsed, including curSelProfiles.prf. Its lines hold no
            // '=', so it lacks the ProfileFile marker and is dropped as invalid.
            foreach (var profilePath in Directory.GetFiles("./profiles"))
			{
				var profile = new SplitscreenProfile(profilePath);
				if (profile.IsValid)profiles.Add(profile);
			}

            inited = true;
        }
	}

	public static SplitscreenProfile[] Profiles
	{
		get
		{
			init();
			// Returns a copy of the list, so callers cannot add or remove entries through it.
			return profiles.ToArray();
		}
	}
	public static SplitscreenProfile GetProfileById(int uniqueID)
	{
		init();
		// Returns the first profile with a matching ID, or null if there is none.
		for (int i = 0; i < profiles.Count; i++)
		{
			if(profiles[i].uniqueID == uniqueID)
			{
				return profiles[i];
			}
		}
		return null;
	}


	/// <summary>
	/// Replaces the stored entry that has the same uniqueID and rewrites its file; if no entry has
	/// that ID, nothing is stored or written.
	/// </summary>
	public static void UpdateProfile(SplitscreenProfile profile)
	{
		init();
		for (int i = 0; i < profiles.Count; i++)
		{
			if (profiles[i].uniqueID == profile.uniqueID)
			{
				profiles[i] = profile;
                File.WriteAllLines("./profiles/" + profile.uniqueID + ".prf", profile.Serialize());
                Debug.Log("Updated profile");
                break;
			}
		}
	}

	public static SplitscreenProfile AddNewProfile(string profileName)
	{
        Debug.Log("Adding new profile");

        var profile = new SplitscreenProfile();
		profile.profileName = profileName;
		init();

		List<int> ids = new List<int>();
        for (int i = 0; i < profiles.Count; i++)
        {
            ids.Add(profiles[i].uniqueID);
        }

		// Takes the smallest non-negative ID not in use; for example, IDs 0, 1 and 3 give 2.
		for (int i = 0; i < int.MaxValue; i++)
        {
			if(!ids.Contains(i))
			{
				profile.uniqueID = i;
				break;
			}
        }

        // Added before UpdateProfile, which only writes profiles already in the list; this order
        // is what creates the new .prf file.
        profiles.Add(profile);


		if (!Directory.Exists("./profiles/" + profile.uniqueID))
		{
			Directory.CreateDirectory("./profiles/" + profile.uniqueID);
		}

		UpdateProfile(profile);

        return profile;
	}

	public static void SetCurrentSelectedProfile(int index, int uniqueProfileID)
	{
        init();
        // Writes all four slots; a slot not read or set since start still holds -1 and is saved as
        // -1.
        currentSelectedProfiles[index] = uniqueProfileID;
		File.WriteAllLines(curSelProfilesFilepath, new string[] { 
			currentSelectedProfiles[0].ToString(), 
			currentSelectedProfiles[1].ToString(), 
			currentSelectedProfiles[2].ToString(), 
			currentSelectedProfiles[3].ToString() });
	}
	public static int GetCurrentSelectedProfile(int index)
	{
        init();
        // Creates the slot file with four zeros if it is missing, then rereads it on every call so
        // the array matches the file before the requested slot is returned.
        if (!File.Exists(curSelProfilesFilepath))
		{
            File.WriteAllLines(curSelProfilesFilepath, new string[] { "0", "0", "0", "0" });
		}
		var lines = File.ReadAllLines(curSelProfilesFilepath);
		for (int i = 0; i < lines.Length; i++)
        {
			currentSelectedProfiles[i] = Convert.ToInt32(lines[i]);
        }

        return currentSelectedProfiles[index];
	}

	/// <summary>
	/// One entry per splitscreen slot, -1 until filled from the file or set.
	/// </summary>
	static int[] currentSelectedProfiles = new int[] { -1, -1, -1, -1 };
}
