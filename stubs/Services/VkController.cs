// Stand-in for the VK service (sign-in, profile, friends and groups), which can't be reached here.
// It signs in the account described in a JSON file: the path in VK_ACCOUNT, else vk.json beside
// the program; avatars are blank sprites named after their links.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using net.priririx.dotdouble.WWWRequest;

namespace net.priririx.dotdouble
{
    public class VkController : Singleton<VkController>
    {
        private const long OUR_GROUP_ID = 104124284L;
        private const long GAME_GROUP_ID = 78616012L;

        public event Action<bool> OnLoginGame;
        public event Action<bool> OnLogoutGame;
        public event Action<Sprite> OnAvatarDownloadComplete;
        public event Action<long> OnJoinGroupComplete;

        public bool IsLogged { get; private set; }
        public VkProfile CurrentVkProfile { get; private set; }
        public List<VkProfile> AppFriends { get; private set; } = new List<VkProfile>();
        public List<VkProfile> Friends { get; private set; } = new List<VkProfile>();

        public void Login()
        {
            string path = Environment.GetEnvironmentVariable("VK_ACCOUNT") ?? Path.Combine(AppContext.BaseDirectory, "vk.json");
            Dictionary<string, object> account = File.Exists(path) ? Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object> : null;
            IsLogged = account != null && account.ContainsKey("user");
            Debug.Log(IsLogged ? "VK: logged in" : "VK: login failed, no account in " + path);
            if (IsLogged)
            {
                CurrentVkProfile = VkProfile.Deserialize(account["user"]);
                AppFriends = Profiles(account, "app_friends");
                Friends = Profiles(account, "friends");
                StartCoroutine(DownloadAvatars(CurrentVkProfile));
            }
            if (OnLoginGame != null)
            {
                OnLoginGame(IsLogged);
            }
        }

        private static List<VkProfile> Profiles(Dictionary<string, object> account, string key)
        {
            object list;
            return account.TryGetValue(key, out list) ? ((List<object>)list).Select(friend => VkProfile.Deserialize(friend)).ToList() : new List<VkProfile>();
        }

        private IEnumerator DownloadAvatars(VkProfile user)
        {
            yield return new WaitForSeconds(1f);
            if (user == CurrentVkProfile)
            {
                foreach (VkProfile profile in AppFriends.Concat(Friends).Prepend(user))
                {
                    profile.Avatar = new Sprite { name = profile.AvatarLink };
                }
                if (OnAvatarDownloadComplete != null)
                {
                    OnAvatarDownloadComplete(user.Avatar);
                }
            }
        }

        public void LogOut()
        {
            IsLogged = false;
            CurrentVkProfile = null;
            AppFriends = new List<VkProfile>();
            Friends = new List<VkProfile>();
            if (OnLogoutGame != null)
            {
                OnLogoutGame(true);
            }
        }

        public void JoinVkGroup(long groupId, long id)
        {
            Debug.Log("VK: joined group " + groupId);
            if (groupId == OUR_GROUP_ID)
            {
                CurrentVkProfile.IsMemberOurGameGroup = true;
            }
            else if (groupId == GAME_GROUP_ID)
            {
                CurrentVkProfile.IsMemberVkGameGroup = true;
            }
            if (OnJoinGroupComplete != null)
            {
                OnJoinGroupComplete(id);
            }
        }

        public void OnOpenOurGroupVkClick()
        {
            Application.OpenURL("https://vk.com/club" + OUR_GROUP_ID);
        }

        public void OnOpenVkGameClick()
        {
            Application.OpenURL("https://vk.com/club" + GAME_GROUP_ID);
        }

        public void InviteFriends(long vkId, Button button)
        {
            Debug.Log("VK: invite sent to id" + vkId);
        }
    }
}
