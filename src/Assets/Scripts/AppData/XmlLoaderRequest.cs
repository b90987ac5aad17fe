using System;
using System.Collections;
using UnityEngine;


namespace Assets.Scripts.AppData
{
    public class XmlLoaderRequest : MonoBehaviour
    {
        private WWW _httpResponse;
        private bool _isStartLoad;
        private string _path = string.Empty;
        private Action<string> _onComplete;
        private Action _onError;


        public void Load(string path, Action<string> onComplete, Action onError = null)
        {
            _httpResponse = new WWW(path);
            _onComplete = onComplete;
            _onError = onError;
            _path = path;

            StartLoad();
        }


        private void StartLoad()
        {
            if (_isStartLoad || _httpResponse == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            _isStartLoad = true;

            StartCoroutine(WaitForRequest(_httpResponse));
        }


        private IEnumerator WaitForRequest(WWW www)
        {
            yield return www;
            Complete(www);
        }


        private void Complete(WWW www)
        {
            if (www.error == null)
            {
                if (_onComplete != null)
                {
                    _isStartLoad = false;

                    _onComplete(www.text);
                }
            }
            else
            {
                if (_onError != null)
                {
                    _isStartLoad = false;

                    _onError();
                }
            }
        }

        public void OnDestroy()
        {
            _isStartLoad = false;
            _httpResponse = null;
            _onComplete = null;
            _onError = null;
        }
    }
}
