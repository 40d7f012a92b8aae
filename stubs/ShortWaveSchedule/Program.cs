// Stand-in for the short-wave schedule web service that Short-wave Info (045) queries, which
// can't be had here. It serves http://127.0.0.1:PORT/index.php (--port, 8073 by default): a POST
// (or GET) of "freq=<kHz>&porm=<+-kHz>&timbus=NOW" is answered with a page whose table lists the
// stations of its list within freq +- porm, each row marked "onair" (on air now, UTC), "jammed"
// (on air and jammed) or "offair", in the form the plug-in reads.
// The list (--stations FILE) has one transmission a line, fields separated by ';':
//   kHz;station;start hhmm;end hhmm;languages (/ between);power kW;transmitter site[;jammed]
// (an end at or before the start runs past midnight; '#' starts a comment line). It runs until
// stopped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace ShortWaveSchedule
{
    internal static class Program
    {
        private sealed class Transmission
        {
            public int Frequency;
            public string Station;
            public int Start;
            public int End;
            public string[] Languages;
            public string Power;
            public string Site;
            public bool Jammed;

            public bool OnAir(int minute)
            {
                return End > Start ? minute >= Start && minute < End : minute >= Start || minute < End;
            }
        }

        private static int Main(string[] args)
        {
            var port = 8073;
            string stations = null;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--stations")
                {
                    stations = args[i + 1];
                }
            }
            if (stations == null)
            {
                Console.Error.WriteLine("Usage: ShortWaveSchedule.exe --stations FILE [--port N]");
                return 1;
            }
            var list = File.ReadAllLines(stations).Select(Parse).Where(t => t != null).ToList();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Serving " + list.Count + " transmissions on http://127.0.0.1:" + port + "/index.php");
            while (true)
            {
                var context = listener.GetContext();
                string query;
                using (var body = new StreamReader(context.Request.InputStream))
                {
                    query = context.Request.HttpMethod == "POST" ? body.ReadToEnd() : context.Request.Url.Query;
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + query);
                var page = Encoding.UTF8.GetBytes(Page(list, Fields(query)));
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.ContentLength64 = page.Length;
                context.Response.OutputStream.Write(page, 0, page.Length);
                context.Response.Close();
            }
        }

        private static Transmission Parse(string line)
        {
            var f = line.Split(';').Select(s => s.Trim()).ToArray();
            if (line.TrimStart().StartsWith("#") || f.Length < 7 || !int.TryParse(f[0], out var frequency))
            {
                return null;
            }
            return new Transmission
            {
                Frequency = frequency,
                Station = f[1],
                Start = Minutes(f[2]),
                End = Minutes(f[3]),
                Languages = f[4].Split('/'),
                Power = f[5],
                Site = f[6],
                Jammed = f.Length > 7 && (f[7] == "*" || f[7].Equals("jammed", StringComparison.OrdinalIgnoreCase))
            };
        }

        private static int Minutes(string hhmm)
        {
            var t = int.Parse(hhmm, CultureInfo.InvariantCulture);
            return t / 100 * 60 + t % 100;
        }

        /// <summary>
        /// The fields of a form body or query ("?&freq=9410&porm=2&timbus=NOW").
        /// </summary>
        private static Dictionary<string, string> Fields(string query)
        {
            var fields = new Dictionary<string, string>();
            foreach (var pair in query.TrimStart('?').Split('&'))
            {
                var i = pair.IndexOf('=');
                if (i > 0)
                {
                    fields[pair.Substring(0, i)] = Uri.UnescapeDataString(pair.Substring(i + 1));
                }
            }
            return fields;
        }

        private static string Page(List<Transmission> list, Dictionary<string, string> fields)
        {
            var page = new StringBuilder("<!DOCTYPE html>\n<html><head><title>Short-wave schedule</title></head><body>\n");
            if (fields.TryGetValue("freq", out var freqText) && int.TryParse(freqText, out var freq))
            {
                fields.TryGetValue("porm", out var pormText);
                int.TryParse(pormText, out var porm);
                var now = DateTime.UtcNow;
                var minute = now.Hour * 60 + now.Minute;
                page.Append("<h1>" + freq + " kHz &#177;" + porm + " kHz, " + now.ToString("HH:mm", CultureInfo.InvariantCulture) + " UTC</h1>\n");
                page.Append("<table><thead><tr><th>kHz</th><th>Station</th><th>Start</th><th>End</th><th>Language</th><th>kW</th><th>Site</th></tr></thead>\n<tbody>");
                var row = 0;
                foreach (var t in list.Where(t => Math.Abs(t.Frequency - freq) <= porm).OrderBy(t => t.Frequency))
                {
                    var state = !t.OnAir(minute) ? "offair" : t.Jammed ? "jammed" : "onair";
                    page.Append("<tr id=\"row" + row++ + "\" class=\"" + state + "\">")
                        .Append("<td><a href=\"index.php?freq=" + t.Frequency + "\">" + t.Frequency + "&#160;kHz</a></td>")
                        .Append("<td><a href=\"index.php?station=" + Uri.EscapeDataString(t.Station) + "\">" + t.Station + "</a></td>")
                        .Append("<td>" + Time(t.Start) + "</td><td>" + Time(t.End) + "</td><td>")
                        .Append(string.Join("<br>", t.Languages.Select(l => "<a href=\"index.php?language=" + Uri.EscapeDataString(l) + "\">" + l + "</a>")))
                        .Append("</td><td>" + t.Power + "</td>")
                        .Append("<td><a href=\"index.php?txsite=" + Uri.EscapeDataString(t.Site) + "\">" + t.Site + "</a></td></tr>\n");
                }
                page.Append("</tbody></table>\n");
            }
            return page.Append("</body></html>\n").ToString();
        }

        private static string Time(int minutes)
        {
            return (minutes / 60).ToString("00") + ":" + (minutes % 60).ToString("00");
        }
    }
}
