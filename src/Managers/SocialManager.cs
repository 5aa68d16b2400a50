/*
 * Singleton that opens social pages and a store page through the native Bridge, picking the target
 * from BasicInfo.account. Awake registers for package-installed events and asks Bridge whether
 * each of three Android apps is installed. The replies come back in checkPackageInstalled, which
 * sets the matching flag. The Show methods read those flags: if the app is installed they open an
 * app URI scheme, otherwise a web address. The flags start false, so calls made before a reply
 * arrives fall back to the web. Awake also starts a coroutine that looks up the app's store track
 * id.
 */
using UnityEngine;
using System.Collections;
using LabCave;
using PMNiceJson;
using Game.Utils;

namespace Game.Managers{
    public class SocialManager : Singleton<SocialManager>{
        /// <summary>
        /// Set by getAppInfo from the lookup response; it stays 0 until a lookup succeeds.
        /// </summary>
        private int appID;
        bool _facebookInstalled = false;
        bool _twitterInstalled = false;
        bool _googleInstalled = false;

        /// <summary>
        /// These are Android package names, passed to CheckIsPackageInstalled.
        /// checkPackageInstalled compares incoming names against them to decide which flag to set.
        /// </summary>
        string _facebookURL = "com.facebook.katana";
        string _twitterURL = "com.twitter.android";
        string _googlePlusURL = "com.google.android.apps.plus";

        #region Functions
        private void Awake(){
            base.Awake();
            // The listener and the handler are set up before the three checks are sent, so that
            // the replies can reach checkPackageInstalled.
            Bridge.addEventListener("PACKAGE_INSTALLED");
            Bridge.OnPackageInstalled += checkPackageInstalled;
            Bridge.CheckIsPackageInstalled(_facebookURL);
            Bridge.CheckIsPackageInstalled(_twitterURL);
            Bridge.CheckIsPackageInstalled(_googlePlusURL);
            StartCoroutine(getAppInfo());
        }

        /// <summary>
        /// The setters let other code override the detected state; checkPackageInstalled writes the
        /// same fields.
        /// </summary>
        public bool FacebookInstalled{
            get { return _facebookInstalled; }
            set { _facebookInstalled = value; }
        }

        public bool TwitterInstalled{
            get { return _twitterInstalled; }
            set { _twitterInstalled = value; }
        }

        public bool GoogleInstalled{
            get { return _googleInstalled; }
            set { _googleInstalled = value; }
        }

        /// <summary>
        /// Only the four listed accounts open anything; for any other account value the call does
        /// nothing. With the app installed, the page is wrapped in the app's own URI scheme;
        /// otherwise the plain web page is opened.
        /// </summary>
        public void ShowFacebook(){
            if(_facebookInstalled){
                if(BasicInfo.account == BasicInfo.Account.AlleTro){
                    Bridge.openUrl("fb://facewebmodal/f?href=https://www.facebook.com/ExampleStudioA");
                }
                else if(BasicInfo.account == BasicInfo.Account.Wellanor){
                    Bridge.openUrl("fb://facewebmodal/f?href=https://www.facebook.com/ExampleStudioB");
                }
                else if(BasicInfo.account == BasicInfo.Account.Dradarel){
                    Bridge.openUrl("fb://facewebmodal/f?href=https://www.facebook.com/ExampleStudioC");
                }
                else if(BasicInfo.account == BasicInfo.Account.JalviTra){
                    Bridge.openUrl("fb://facewebmodal/f?href=https://www.facebook.com/ExampleStudioD");
                }
            }
            else{
                if(BasicInfo.account == BasicInfo.Account.AlleTro){
                    Bridge.openUrl("https://www.facebook.com/ExampleStudioA");
                }
                else if(BasicInfo.account == BasicInfo.Account.Wellanor){
                    Bridge.openUrl("https://www.facebook.com/ExampleStudioB");
                }
                else if(BasicInfo.account == BasicInfo.Account.Dradarel){
                    Bridge.openUrl("https://www.facebook.com/ExampleStudioC");
                }
                else if(BasicInfo.account == BasicInfo.Account.JalviTra){
                    Bridge.openUrl("https://www.facebook.com/ExampleStudioD");
                }
            }
        }

        public void ShowTwitter(){
            if(_twitterInstalled){
                if(BasicInfo.account == BasicInfo.Account.AlleTro){
                    Bridge.openUrl("twitter://user?user_id=1000000001");
                }
                else if(BasicInfo.account == BasicInfo.Account.Wellanor){
                    Bridge.openUrl("twitter://user?user_id=1000000002");
                }
                else if(BasicInfo.account == BasicInfo.Account.Dradarel){
                    Bridge.openUrl("twitter://user?user_id=1000000003");
                }
                else if(BasicInfo.account == BasicInfo.Account.JalviTra){
                    Bridge.openUrl("twitter://user?user_id=1000000004");
                }


            }
            else{
                if(BasicInfo.account == BasicInfo.Account.AlleTro){
                    Bridge.openUrl("https://twitter.com/examplestudioa");
                }
                else if(BasicInfo.account == BasicInfo.Account.Wellanor){
                    Bridge.openUrl("https://twitter.com/examplestudiob");
                }
                else if(BasicInfo.account == BasicInfo.Account.Dradarel){
                    Bridge.openUrl("https://twitter.com/examplestudioc");
                }
                else if(BasicInfo.account == BasicInfo.Account.JalviTra){
                    Bridge.openUrl("https://twitter.com/examplestudiod");
                }

            }
        }

        public void ShowGoogle(){
            if(_googleInstalled){
              if (BasicInfo.account == BasicInfo.Account.AlleTro)
              {
                Bridge.openUrl("https://plus.google.com/+ExampleStudioA/posts");
              }
              else if (BasicInfo.account == BasicInfo.Account.Wellanor)
              {
                Bridge.openUrl("gplus://plus.google.com/100000000000000000002/posts");
              }
              else if (BasicInfo.account == BasicInfo.Account.Dradarel)
              {
                Bridge.openUrl("gplus://plus.google.com/100000000000000000003");
              }
              else if (BasicInfo.account == BasicInfo.Account.JalviTra)
              { 
                Bridge.openUrl("gplus://plus.google.com/100000000000000000004/posts");
              }
              
              
            }
            else{
                if (BasicInfo.account == BasicInfo.Account.AlleTro)
                {
                    Bridge.openUrl("https://plus.google.com/+ExampleStudioA/posts");
                }
                else if (BasicInfo.account == BasicInfo.Account.Wellanor)
                {
                    Bridge.openUrl("https://plus.google.com/100000000000000000002/posts");
                }
                else if (BasicInfo.account == BasicInfo.Account.Dradarel)
                {
                    Bridge.openUrl("https://plus.google.com/100000000000000000003");
                }
                else if (BasicInfo.account == BasicInfo.Account.JalviTra)
                {
                    Bridge.openUrl("https://plus.google.com/100000000000000000004/posts");

                }
            }
        }

        /// <summary>
        /// Opens one fixed store page whatever the account.
        /// </summary>
        public void ShowRateUs(){
            Bridge.openUrl("https://play.google.com/store/apps/details?id=com.example.sniper.strike");
        }

        /// <summary>
        /// Asks the iTunes lookup service about a fixed bundle id, waits for the WWW request to
        /// finish, then reads results[0].trackId into appID. Only ArgumentOutOfRangeException is
        /// caught, and its message is logged; any other exception type is not handled here.
        /// </summary>
        private IEnumerator getAppInfo(){
            const string bundle = "com.example.sniper.free";
            
            WWW www = new WWW("http://itunes.apple.com/lookup?bundleId=" + bundle);
            yield return www;
            try{
                // The response is parsed twice: once here just to log whether a "results" key
                // exists, and again below to read the value.
                bool dic = JsonNode.ParseJsonString(www.text).ContainsKey("results");
                Debug.Log("Json: "+ www.text + " " + dic);
                JsonNode N = JsonNode.ParseJsonString(www.text);
                Debug.Log("trackID: " + N["results"][0]["trackId"].ToJsonPrettyPrintString());
                appID = N["results"][0]["trackId"];
                Debug.Log(appID);
            }
            catch(System.ArgumentOutOfRangeException e){
                Debug.Log("Failed on UIRateUS. Reason: " + e.Message);
            }
        }

        /// <summary>
        /// Handler for Bridge.OnPackageInstalled. Package names that match none of the three fields
        /// are ignored.
        /// </summary>
        private void checkPackageInstalled(string packageName, bool result){
            if(packageName == _facebookURL){
                _facebookInstalled = result;
            }
            else if(packageName == _twitterURL){
                _twitterInstalled = result;
            }
            else if(packageName == _googlePlusURL){
                _googleInstalled = result;
            }
        }
        #endregion
    }

}
