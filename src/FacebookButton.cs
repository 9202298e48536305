/*
 * Shows one group of objects while the Facebook SDK reports a login and the other group while it
 * doesn't, checking the SDK state every frame.
 */
using System.Collections.Generic;
using UnityEngine;


    public class FacebookButton : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> _loginObjs;
        [SerializeField]
        private List<GameObject> _logoutObjs;

        /// <summary>
        /// Starts false, so Start shows the logged-out group until Update sees a login.
        /// </summary>
        private bool _isLoggedIn;

        // Use this for initialization
        void Start()
        {
            _loginObjs.ForEach(o => o.SetActive(_isLoggedIn));
            _logoutObjs.ForEach(o => o.SetActive(!_isLoggedIn));
        }

        void Update()
        {
            // Objects are toggled only when the SDK state differs from the cached value.
            if (_isLoggedIn != Facebook.Unity.FB.IsLoggedIn)
            {
                _isLoggedIn = Facebook.Unity.FB.IsLoggedIn;
            _loginObjs.ForEach(o => o.SetActive(_isLoggedIn));
            _logoutObjs.ForEach(o => o.SetActive(!_isLoggedIn));
        }
        }
    }
