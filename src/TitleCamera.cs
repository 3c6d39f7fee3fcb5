/*
 * Keeps a title-view camera object hidden until ActivateTitleCamera shows it, after copying the
 * main camera's field of view at Start so both views match.
 */
using UnityEngine;


namespace cynotor
{
    // タイトル起動用の遠景視点カメラ
    public class TitleCamera : MonoBehaviour
    {
        void Start()
        {
            mCamera.GetComponent<Camera>().fieldOfView = Camera.main.fieldOfView;
            mCamera.SetActive(false);
        }

        // カメラを起動する
        public void ActivateTitleCamera()
        {
            mCamera.SetActive(true);
        }

        [Header("アニメーション用カメラ")]
        [SerializeField]
        GameObject  mCamera     = null;
    }
}
