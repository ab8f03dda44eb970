/*
 * Converts a profile between the object and a JSON object with snake_case keys, using MiniJSON.
 * Serialize writes every property except the Avatar sprite. The string and object overloads of
 * Deserialize cast their input and pass it to the dictionary overload, which reads each key only
 * if it is present. The three flags are stored as the integers 1 and 0.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

namespace net.priririx.dotdouble.WWWRequest
{
	public class VkProfile
	{
		public VkProfile ()
		{
		}

		public Int64 VkId { get; set; }

		public String FirstName { get; set; }

		public String LastName { get; set; }

		public String AvatarLink { get; set; }

		public Sprite Avatar { get; set; }

		public Boolean IsMemberOurGameGroup { get; set; }

		public Boolean IsMemberVkGameGroup { get; set; }

		public Int32 MaxLevel { get; set; }

		public Boolean IsBuyNoAds { get; set; }

        public Int32 CurrentLevel { get; set; }

		/// <summary>
		/// A null vkProfile throws NullReferenceException at the first property read.
		/// </summary>
		public static String Serialize (VkProfile vkProfile)
		{
			Dictionary<String, object> vkProfileDict = new Dictionary<String, object> ();
			vkProfileDict.Add ("id", vkProfile.VkId);
			vkProfileDict.Add ("first_name", vkProfile.FirstName);
			vkProfileDict.Add ("last_name", vkProfile.LastName);
			vkProfileDict.Add ("photo_200", vkProfile.AvatarLink);
			vkProfileDict.Add ("max_level", vkProfile.MaxLevel);
			// The flags are written as the numbers 1 and 0, not as JSON booleans.
			vkProfileDict.Add ("is_buy_no_ads", vkProfile.IsBuyNoAds ? 1 : 0);
			vkProfileDict.Add ("is_member_our_group", vkProfile.IsMemberOurGameGroup ? 1 : 0);
			vkProfileDict.Add ("is_member_vk_game_group", vkProfile.IsMemberVkGameGroup ? 1 : 0);
            vkProfileDict.Add("current_level", vkProfile.CurrentLevel);

			return Json.Serialize (vkProfileDict);
		}

		public static VkProfile Deserialize (Dictionary<String, object> vkProfileDict)
		{
			// No dictionary gives no profile. A missing key leaves its property at the default: 0, null or false.
			if (vkProfileDict == null)
			{
				return null;
			}

			VkProfile vkProfile = new VkProfile ();
			object objectValue;
			if (vkProfileDict.TryGetValue ("id", out objectValue))
			{
				// Convert.ToInt64 accepts either the long or the double that MiniJSON gives for a
				// number, so 3.7 becomes 4. A non-numeric string throws FormatException.
				vkProfile.VkId = Convert.ToInt64 (objectValue);
			}

			if (vkProfileDict.TryGetValue ("first_name", out objectValue))
			{
				vkProfile.FirstName = Convert.ToString (objectValue);
			}

			if (vkProfileDict.TryGetValue ("last_name", out objectValue))
			{
				vkProfile.LastName = Convert.ToString (objectValue);
			}
			if (vkProfileDict.TryGetValue ("photo_200", out objectValue))
			{
				vkProfile.AvatarLink = Convert.ToString (objectValue);
			}

			if (vkProfileDict.TryGetValue ("max_level", out objectValue))
			{
				vkProfile.MaxLevel = Convert.ToInt32 (objectValue);
			}

			if (vkProfileDict.TryGetValue ("is_buy_no_ads", out objectValue))
			{
				// Only a value equal to 1 counts as true, so 0, 2 and -1 all give false. A JSON
				// true becomes 1 and also gives true.
				vkProfile.IsBuyNoAds = Convert.ToInt32 (objectValue) == 1;
			}

			if (vkProfileDict.TryGetValue ("is_member_our_group", out objectValue))
			{
				vkProfile.IsMemberOurGameGroup = Convert.ToInt32 (objectValue) == 1;
			}

			if (vkProfileDict.TryGetValue ("is_member_vk_game_group", out objectValue))
			{
				vkProfile.IsMemberVkGameGroup = Convert.ToInt32 (objectValue) == 1;
			}

            if (vkProfileDict.TryGetValue("current_level", out objectValue))
            {
                vkProfile.CurrentLevel = Convert.ToInt32(objectValue);
            }

			return vkProfile;
		}

		public static VkProfile Deserialize (String jsonValue)
		{
			// A JSON array or scalar gives null from this cast, and so a null profile.
			Dictionary<String, object> dict = Json.Deserialize (jsonValue) as Dictionary<String, object>;
			return Deserialize (dict);
		}

		/// <summary>
		/// This overload takes a value that is already parsed. A string typed as object lands here
		/// too, is not parsed, and gives null.
		/// </summary>
		public static VkProfile Deserialize (object obj)
		{
			Dictionary<String, object> dict = obj as Dictionary<String, object>;
			return Deserialize (dict);
		}
	}

}
