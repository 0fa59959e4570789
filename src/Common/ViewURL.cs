/*
 * Holds the server endpoint paths in one shared instance. Init puts the base address in front of
 * every path, so it is meant to run once. Callers fill the {0} and {1} placeholders with
 * string.Format.
 */
namespace Common
{
    public class ViewURL
    {
        public string m_GetViewUrl = "UnityOperator/GetUserUnityView?uid={0}&cid={1}";
        public string m_SaveViewDataUrl = "UnityOperator/UploadView";

        public string m_SetDefViewUrl = "UnityOperator/SaveDefaultView";
        public string m_ReNameViewUrl = "UnityOperator/EditViewName";
        public string m_DeleteViewUrl = "UnityOperator/DeleteView?id={0}";

        private ViewURL()
        {


        }
        public static ViewURL _Instance = new ViewURL();
        public void Init(string url)
        {
            m_GetViewUrl = url + m_GetViewUrl;
            m_SaveViewDataUrl = url + m_SaveViewDataUrl;
            m_SetDefViewUrl = url + m_SetDefViewUrl;
            m_ReNameViewUrl = url + m_ReNameViewUrl;
            m_DeleteViewUrl = url + m_DeleteViewUrl;

        }


    }
}
