/*
 * Keeps the current User and passes sign-in and sign-out on to SocialManager. AuthFacebook builds
 * that User from the given Facebook profile fields and stores each field through SecurePlayerPrefs
 * under its own key.
 */
using UnityEngine;
using WelbeVel;
using WelbeVel.SocialPlatforms;


public class AuthenticateUser : Singleton<AuthenticateUser>
{
    //Login
    public User user;

    public void LoginIn()
    {
        SocialManager.SignIn();
    }

    public void SignOut()
    {
        SocialManager.SignOut();
    }

    protected override void Ini()
    {
    }

    public void AuthFacebook(string uid, string firstName, string lastName, string avatar)
    {
        // The in-memory user is replaced on each call, and the four stored keys are overwritten
        // with the newest values.
        user = new User(uid, firstName, lastName, avatar);

        SecurePlayerPrefs.SetString("FB_id", uid);
        SecurePlayerPrefs.SetString("FB_name", firstName);
        SecurePlayerPrefs.SetString("FB_surname", lastName);
        SecurePlayerPrefs.SetString("FB_avatarUrl", avatar);
    }
}
