// Stand-in for the social share SDK (QZone): every share request is recorded in Requests; nothing is sent.
using System.Collections.Generic;

namespace Share
{
    public class ShareRequest
    {
        public string content;
        public string title;
        public string url;
        public string imageUrl;
        // Local picture to share (a screenshot), and the invitation code that goes with it.
        public string imagePath;
        public string invitationCode;
    }

    public static class QZoneShare
    {
        public static readonly List<ShareRequest> Requests = new List<ShareRequest>();

        public static void ShareContent(string content, string title, string url, string imageUrl)
        {
            Requests.Add(new ShareRequest { content = content, title = title, url = url, imageUrl = imageUrl });
        }

        public static void ShareImage(string imagePath, string invitationCode)
        {
            Requests.Add(new ShareRequest { imagePath = imagePath, invitationCode = invitationCode });
        }
    }
}
