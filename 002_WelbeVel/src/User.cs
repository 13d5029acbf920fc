/*
 * Plain data record for a user: an id, name, surname and avatar URL, all set by the constructor
 * and changeable afterwards through public setters.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using WelbeVel.SocialPlatforms;

public class User
{    
    public User(string id, string name, string surname, string avatarUrl)
    {
        this.Id = id;
        this.Name = name;
        this.Surname = surname;
        this.AvatarUrl = avatarUrl;
    }    

    public string Id { get; set; }    

    public string Name { get; set; }

    public string Surname { get; set; }

    public string AvatarUrl { get; set; }
}
