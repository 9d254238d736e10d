/*
 * Registers a new account. The form is posted to the server's signup endpoint through RestServer,
 * and the callback SignUpResponse reads the result from the static response field. On success the
 * demo save is moved under the new user id, and the BuyFullVersion scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SignUp : MonoBehaviour {

	public InputField usernameField;
	public InputField emailField;
	public InputField passwordField;
	public Text errorText;
	public GameObject proLoader;

	void Update() {
		if (Input.GetKeyDown (KeyCode.Tab)) {
			if (usernameField.isFocused) {
				emailField.Select();
				emailField.ActivateInputField();
			}
			else if (emailField.isFocused) {
				passwordField.Select ();
				passwordField.ActivateInputField();
			}
		}
		// Return submits only when the username and password fields are filled in.
		if (passwordField.text != string.Empty && usernameField.text != string.Empty && Input.GetKeyDown (KeyCode.Return)) {
			SignUpButtonClick ();
		} 
	}

	public void BackButtonClick() {
		// This reloads the scene stored under lastLoadedScene, as Map.LevelClick sets it before
		// opening the full-version panel.
		string lastLoadedScene = PlayerPrefs.GetString ("lastLoadedScene");
		SceneManager.LoadScene(lastLoadedScene);
	}

	public void ClickToLoginButtonClick() {
		SceneManager.LoadScene("Login");
	}

	public void SignUpButtonClick() {
		bl_Loading.Loading = true;
		proLoader.GetComponent<bl_Loading> ().color.a = 1;
		string email = emailField.text;
		string password = passwordField.text;
		string username = usernameField.text;
		RestServer server = RestServer.instance;
		try {
			Dictionary<string, string> postRequest = new Dictionary<string, string> ();
			postRequest ["username"] = username;
			postRequest ["email"] = email;
			postRequest ["password"] = password;
			postRequest ["space"] = "true";
			// The WWW object assigned here is the one SignUpResponse reads when the callback
			// fires.
			response = server.POST(Globals.serverURL + "student/api/v3/signup", postRequest, ()=> {
				SignUpResponse();

			});
		} catch (Exception e) {
			Debug.Log ("METEOR SERVER " + e.Message);
		}	
	}

	public static WWW response;

	public void SignUpResponse() {
		bl_Loading.Loading = false;
		// A null or empty error counts as a completed request, and any other error is shown as no
		// connection.
		if (response.error == null  || response.error == string.Empty) {
			if (response.isDone) {
				Debug.Log (response.text);
				LoginResponseClass lrc = LoginResponseClass.CreateFromJSON (response.text);
				if (!lrc.success) {
						// The message is cut at the first '[', so "Name taken [x]" shows "Name
						// taken ".
						errorText.text = lrc.error.Split('[')[0];
				} else {
					errorText.text = string.Empty;
					SaveLoad.savedUser.name = usernameField.text;
					SaveLoad._userId = lrc.userId;
					// The demo user's saved data is copied to the new user's key before the demo
					// key is deleted.
					string valueOfDemo = PlayerPrefs.GetString ("Userdemo");
					PlayerPrefs.SetString ("User"+lrc.userId, valueOfDemo);
					PlayerPrefs.DeleteKey ("Userdemo");
					SaveLoad.Save ();
					SaveLoad.SaveUserId (lrc.userId);
					SceneManager.LoadScene ("BuyFullVersion");
				}
			}
		} else {
			errorText.text = "No internet connection";
		}
	}

}
