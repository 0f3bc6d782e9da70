/*
 * At startup, adds a second ParseInitializeBehaviour with its application id set, registers the
 * PlayerData and GameData subclasses, then initializes the Parse client with its keys and server
 * address.
 */
using System;
using Parse;
using MyParse;

public class ParseInit : ParseInitializeBehaviour
{
    public override void Awake()
    {
        // redefining applicationID
        ParseInitializeBehaviour pib = this.gameObject.AddComponent<ParseInitializeBehaviour>();
        pib.applicationID = "YOUR_APPLICATION_ID";

        // Register subclasses
        ParseObject.RegisterSubclass<MyParse.PlayerData>();
        ParseObject.RegisterSubclass<GameData>();

        ParseClient.Initialize(new ParseClient.Configuration
        {
            WindowsKey = "YOUR_WINDOWS_KEY",
            ApplicationId = "YOUR_APPLICATION_ID",
            Server = "https://parse.example/parse/",
        });
    }
}
