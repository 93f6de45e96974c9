/*
 * Runs the localization service against language files served by a local HttpListener. The
 * constructor picks a free loopback port, serves the "en" and "de" JSON at root/<language>.json
 * and points the startup data's Localization entries at those URLs. Each test builds a fresh
 * service from that data, then checks lookups, card keys in either case, language switching with
 * relocalized TextMeshPro labels, and number grouping by culture. Dispose closes the listener
 * after each test.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Localization.UI;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in the PlayerLoop collection are run by xUnit one at a time.
/// </summary>
[Collection("PlayerLoop")]
public class LocalizationTests : IDisposable
{
    private static readonly Dictionary<string, string> files = new Dictionary<string, string>
    {
        { "en", "{\"gameplay_level\": \"Level {0}\", \"shop_buy\": \"Buy\", \"U001-NAME\": \"Militia\"}" },
        { "de", "{\"gameplay_level\": \"Stufe {0}\", \"shop_buy\": \"Kaufen\"}" },
    };

    private readonly HttpListener server = new HttpListener();
    private readonly ServerStartupData startupData = new ServerStartupData { Localization = new Dictionary<string, LocalizationData>() };

    public LocalizationTests()
    {
        Application.persistentDataPath = null;
        // Binding to port 0 lets the system choose a free port. The probe is stopped right after
        // the port is read, so the HttpListener can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        server.Prefixes.Add(root);
        server.Start();
        // Only one request is awaited at a time; Serve sets up the next wait after accepting each
        // request.
        server.BeginGetContext(Serve, null);
        foreach (string language in files.Keys)
        {
            startupData.Localization[language] = new LocalizationData { url = root + language + ".json" };
        }
    }

    private void Serve(IAsyncResult result)
    {
        // This callback also runs when Dispose closes the listener; the check stops it from
        // accepting or waiting again then.
        if (!server.IsListening) return;
        HttpListenerContext context = server.EndGetContext(result);
        // The next wait is set up before this response is written, so another request can be
        // accepted meanwhile.
        server.BeginGetContext(Serve, null);
        // A path such as /de.json is trimmed to "de.json" and loses ".json", giving the key "de".
        byte[] body = Encoding.UTF8.GetBytes(files[context.Request.Url.AbsolutePath.Trim('/').Replace(".json", "")]);
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    public void Dispose()
    {
        server.Close();
    }

    private StormboundLocalizationService Start()
    {
        var service = new StormboundLocalizationService();
        service.Initialize(startupData);
        return service;
    }

    [Fact]
    public void StringsComeFromTheLanguageFileAndAMissingKeyGivesTheDefaultOrTheKey()
    {
        var service = Start();
        Assert.Equal("en", service.GetLanguage());
        Assert.Equal("Level 7", string.Format(service.GetString("gameplay_level"), 7));
        Assert.Equal("none", service.GetString("missing", "none"));
        Assert.Equal("missing", service.GetString("missing"));
    }

    [Fact]
    public void ACardNameIsFoundInEitherSpelling()
    {
        var service = Start();
        Assert.Equal("Militia", service.GetString("U001-NAME"));
        // The lower-case spelling resolves to the same entry, although the en file holds only
        // U001-NAME.
        Assert.Equal("Militia", service.GetString("u001-name"));
    }

    [Fact]
    public void ChangingTheLanguageRelocalizesTextsAndIsKept()
    {
        PlayerLoop.Reset();
        var service = Start();
        // Registered as the ILocalizationService, which the label's TMProLocalization is expected
        // to use to fill its text.
        Service<ILocalizationService>.Register(service, true);
        var seen = new List<string>();
        service.OnLanguageChangeEvent += s => seen.Add(s.GetLanguage());
        var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
        label.gameObject.AddComponent<TMProLocalization>().Key = new LocalizationKey("shop_buy");
        // Setting Key localizes the label at once, with no frame passing.
        Assert.Equal("Buy", label.text);

        // "fr" has no file, so the switch to it is expected to be ignored. seen ends up holding
        // only "de", and GetLanguages lists only the two served languages.
        service.SetLanguage("fr");
        service.SetLanguage("de");

        Assert.Equal("Kaufen", label.text);
        Assert.Equal(new[] { "de" }, seen);
        Assert.Equal(new[] { "en", "de" }, service.GetLanguages());
        // A new service built from the same data starts in "de", so the chosen language is kept
        // outside the service instance.
        Assert.Equal("de", Start().GetLanguage());
    }

    [Fact]
    public void NumbersAreGroupedAsTheLanguageCultureDoes()
    {
        var service = Start();
        // 1234567 is grouped with commas in en and with dots in de, and GetCultureInfo follows the
        // current language.
        Assert.Equal("1,234,567", service.LocalizeNumber(1234567));
        service.SetLanguage("de");
        Assert.Equal("1.234.567", service.LocalizeNumber(1234567));
        Assert.Equal("de", service.GetCultureInfo().Name);
    }
}
