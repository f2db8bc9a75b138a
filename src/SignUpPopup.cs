/*
 * Drives a registration form: each input field checks its text when editing ends, records a pass
 * flag, swaps its background sprite between the normal and red input images and shows or hides its
 * error object. SignupEnabled reads the four flags after every check, so the sign-up button is
 * clickable only while every field currently passes. Start must run first, because it chooses the
 * first field's rule before wiring the listeners. Clicking sign-up builds a request from the field
 * text, sends it through SignUpManager and handles the response code, reporting success through
 * ResultAction before destroying the popup.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.MessageSet;
using Com.Selreria.Casino.Support;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class SignUpPopup : MonoBehaviour
{
    public Text TitleText;
    public Text EmailText;
    public InputField EmailInputField;
    public InputField PasswordInputField;
    public InputField ConfirmPasswordInputField;
    public InputField NickNameInputField;
    public GameObject ErrorEmail;
    public GameObject ErrorPassword;
    public GameObject ErrorConfirmPassword;
    public GameObject ErrorNickName;
    public Button SignUpButton;
    public Button CancelButton;
    public GameObject SignUpCloseButton;
    /// <summary>
    /// Invoked with true once a successful sign-up has been confirmed in the notice modal; the
    /// shown code never passes false.
    /// </summary>
    public Action<bool> ResultAction;
    public GameObject IfYouForgotText;
    private SignUpManager signUpManager;
    /// <summary>
    /// Pass flags for the four fields, set by the end-edit listeners and by the SOCIAL_ALREADY
    /// response, and read together by SignupEnabled.
    /// </summary>
    private bool isEmail;
    private bool isPassword;
    private bool isConfirmPassword;
    private bool isNickName;
    /// <summary>
    /// True on an iPhone build against the stage server; then the first field takes a plain ID of 4
    /// to 16 characters instead of an e-mail address.
    /// </summary>
    private bool IsIOSandStageServer;

    private void Start()
    {
        // For a social login the close and cancel buttons are hidden and the sign-up button is
        // moved, so the form can't be dismissed with either button.
        if (UserInfo.isSocialLogin) {
            SignUpCloseButton.SetActive(!UserInfo.isSocialLogin);
            SignUpButton.gameObject.anchoredPosition(-15f, -153f);
            CancelButton.SetActive(!UserInfo.isSocialLogin);
            TitleText.text = "Fill up the form (one-time registration per account)";
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && Global.TargetServer == Global.TargetServerType.STAGE) {
            IsIOSandStageServer = true;
            EmailText.text = "ID";
            IfYouForgotText.SetActive(false);
        }

        signUpManager = SignUpManager.Instance;
        // Listeners are wired only after IsIOSandStageServer is set, because SetInputFieldAddEvent
        // reads it to choose which rule the first field gets.
        SetInputFieldAddEvent();
    }

    private void SetInputFieldAddEvent()
    {
        if (IsIOSandStageServer) {
            // The field now takes an ID, so it is switched to standard single-line input.
            EmailInputField.contentType = InputField.ContentType.Standard;
            EmailInputField.lineType = UnityEngine.UI.InputField.LineType.SingleLine;
            EmailInputField.onEndEdit.AddListener(delegate(string val) {
                // Accepts 4 to 16 characters: "abc" (3) fails, "abcd" (4) passes, and a
                // 17-character ID fails.
                if (EmailInputField.text.Length > 3 && EmailInputField.text.Length < 17) {
                    isEmail = true;
                    ErrorEmail.SetActive(false);
                    EmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
                } else {
                    isEmail = false;
                    ErrorEmail.SetActive(true);
                    ErrorEmail.FindChild("Text").GetComponent<Text>().text = "Use 4 to 16 characters";
                    EmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
                }

                SignupEnabled();
            });
        } else {
            EmailInputField.onEndEdit.AddListener(delegate(string email) {
                Debug.Log("========================> " + email);
                var r = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
                var m = r.Match(email);

                if (m.Success) {
                    isEmail = true;
                    ErrorEmail.SetActive(false);
                    EmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
                } else {
                    isEmail = false;
                    ErrorEmail.SetActive(true);
                    ErrorEmail.FindChild("Text").GetComponent<Text>().text = "Wrong Email Address.";
                    EmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
                }

                SignupEnabled();
            });
        }

        PasswordInputField.onEndEdit.AddListener(delegate(string password) {
            // Any end of password editing empties the confirmation and clears its flag, so the
            // confirmation must be typed again and an old match can't survive a changed password.
            ConfirmPasswordInputField.text = string.Empty;
            isConfirmPassword = false;

            // Length above 5 means at least 6 characters; "abcde" fails and "abcdef" passes.
            if (PasswordInputField.text.Length > 5) {
                isPassword = true;
                ErrorPassword.SetActive(false);
                PasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
            } else {
                isPassword = false;
                ErrorPassword.SetActive(true);
                ErrorPassword.FindChild("Text").GetComponent<Text>().text = "Must be at least 6 characters";
                PasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
            }

            SignupEnabled();
        });

        ConfirmPasswordInputField.onEndEdit.AddListener(delegate(string password) {
            // Compared against the password field's current text, which is exact and
            // case-sensitive string equality.
            if (PasswordInputField.text == password) {
                isConfirmPassword = true;
                ErrorConfirmPassword.SetActive(false);
                ConfirmPasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
            } else {
                isConfirmPassword = false;
                ErrorConfirmPassword.SetActive(true);
                ErrorConfirmPassword.FindChild("Text").GetComponent<Text>().text = "Password do not match, check and try again";
                ConfirmPasswordInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
            }

            SignupEnabled();
        });

        NickNameInputField.onEndEdit.AddListener(delegate(string password) {
            // Same 4-to-16 rule as the ID: length 3 fails, 4 and 16 pass, 17 fails.
            if (NickNameInputField.text.Length > 3 && NickNameInputField.text.Length < 17) {
                isNickName = true;
                ErrorNickName.SetActive(false);
                NickNameInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input");
            } else {
                isNickName = false;
                ErrorNickName.SetActive(true);
                ErrorNickName.FindChild("Text").GetComponent<Text>().text = "Use 4 to 16 characters";
                NickNameInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
            }

            SignupEnabled();
        });
    }

    /// <summary>
    /// Re-evaluated after every field check and after SOCIAL_ALREADY, so one failing flag disables
    /// the button until that field is edited again and passes.
    /// </summary>
    private void SignupEnabled()
    {
        if (isEmail && isPassword && isConfirmPassword && isNickName) {
            SignUpButton.interactable = true;
        } else {
            SignUpButton.interactable = false;
        }
    }

    public void SignUpButtonClick()
    {
        // The typed e-mail is sent both as the e-mail and as the social ID, and the password as
        // the social token, under the SELRERIA social platform.
        REQ_SocialSign reqMessage = new REQ_SocialSign();
        reqMessage.email = EmailInputField.text;
        reqMessage.name = NickNameInputField.text;
        reqMessage.socialId = EmailInputField.text;
        reqMessage.socialToken = PasswordInputField.text;
        reqMessage.clientVersion = MasterAgent.Instance.Setting.ClientVersion;
        reqMessage.clientPlatform = Global.GetCurrentClientPlatForm;
        reqMessage.socialPlatform = SOCIAL_PLATFORM.SELRERIA;
        reqMessage.deviceName = SystemInfo.deviceName;
        reqMessage.deviceId = UserInfo.DeviceId;
        reqMessage.isLogin = false;

        // When signing up from a social login, the current user ID is sent along with the request.
        if (UserInfo.isSocialLogin) {
            reqMessage.userId = UserInfo.userId;
        }

        // The social-login flag is cleared and the API socket closed before the request goes out,
        // so both stay that way whatever the response is.
        UserInfo.isSocialLogin = false;
        MasterAgent.Instance.ApiSocketClose(true);
        SignUpManager.Instance.SignUp(reqMessage, delegate(RES_SocialSign res) {
            Debug.Log("responseCode ::: " + res.code);

            // Success codes show a notice; ResultAction and Close run only when that notice is
            // confirmed with a true result.
            if (res.code == "OK" || res.code == "SIGNED") {
                Helper.ShowModalPopup(ScriptLocalization.Get("join.OK"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, delegate(bool bol) {
                    if (bol) {
                        Debug.Log("=================================> SignUpPopup 회원가입 완료");
                        ResultAction.Invoke(true);
                        Close();
                    }
                });
            } else if (res.code == "SOCIAL_ALREADY") {
                // A duplicate account marks the first field as failed with a wording that matches
                // ID or e-mail mode.
                isEmail = false;
                ErrorEmail.SetActive(true);

                if (IsIOSandStageServer) {
                    ErrorEmail.FindChild("Text").GetComponent<Text>().text = "The user id already exists";
                } else {
                    ErrorEmail.FindChild("Text").GetComponent<Text>().text = "The email address you entered is already in use";
                }

                EmailInputField.GetComponent<Image>().sprite = Helper.ResourceLoad<Sprite>("Image/Login/input_red");
                // Turns the sign-up button off, since isEmail is now false; editing the first
                // field again re-runs its check.
                SignupEnabled();
            } else if (res.code == "SOCIAL_FAILED" || res.code == "INVALID_TOKEN" || res.code == "LOGIN_FAILED") {
                // These failure codes only show a notice, leaving the form and its values open for
                // another try; codes matched by no branch get no feedback at all.
                Helper.ShowModalPopup(ScriptLocalization.Get("join.Failed"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, delegate(bool bol) { });
            } else if (res.code == "EXPIRED_TOKEN") {
                MasterAgent.Log("=================> 토큰 만료 => 토큰 리플래쉬 ===============>");

                // A refresh is tried only when the response carries a refresh token; otherwise the
                // sign-up is reported as failed.
                if (!string.IsNullOrEmpty(res.refreshToken)) {
                    REQ_RefreshToken reqReMessage = new REQ_RefreshToken();
                    // The refresh request pairs the access token stored under "NewAccessToken"
                    // with the user ID and refresh token from the sign-up response.
                    reqReMessage.accessToken = PlayerPrefs.GetString("NewAccessToken", string.Empty);
                    reqReMessage.userId = res.userId;
                    reqReMessage.refreshToken = res.refreshToken;

                    MasterAgent.Instance.HttpSend("token/refresh", false, reqReMessage, delegate(RES_RefreshToken res_refresh) {
                        // On a successful refresh the new access token is stored, and the result
                        // reported, only once the notice is confirmed.
                        if (res_refresh.code == "OK") {
                            Helper.ShowModalPopup(ScriptLocalization.Get("join.OK"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, delegate(bool bol) {
                                if (bol) {
                                    PlayerPrefs.SetString("NewAccessToken", res_refresh.accessToken);
                                    ResultAction.Invoke(true);
                                    Close();
                                }
                            });
                        } else {
                            // A failed refresh, once confirmed, clears the user info and empties
                            // the stored access token.
                            Helper.ShowModalPopup(ScriptLocalization.Get("join.Failed"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, delegate(bool bol) {
                                if (bol) {
                                    UserInfo.ClearInfo();
                                    PlayerPrefs.SetString("NewAccessToken", string.Empty);
                                }
                            });
                        }
                    });
                } else {
                    Helper.ShowModalPopup(ScriptLocalization.Get("join.Failed"), ScriptLocalization.Get("modal.notice"), MODAL_TYPE.OK_ONLY, delegate(bool bol) { });
                }
            }
        });
    }

    public void Close()
    {
        // Removes the popup at once, listeners included, so nothing may touch this component after
        // the call.
        DestroyImmediate(gameObject);
    }

    private System.Collections.IEnumerator ApplicationQuit()
    {
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }
}
