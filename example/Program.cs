// The host's part: switches the headless device on with the Android head, launches the app and
// passes it the commands typed on standard input.
using System;
using Android.Headless;

var device = HeadlessDevice.Start(typeof(Dalvaren.MobileApp.Droid.MainActivity).Assembly);
device.Launch();
device.RunConsole(Console.In);
