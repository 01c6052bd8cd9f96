// Stands in for the race-timing server and its login server, which cannot be had here.
// It serves the paths that Model/JsonToObject.cs and Util/ConfigUtil.cs call, computing each
// answer from data.json and from what it was told since it started (issued codes, claims, stock).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace TimerServer
{
    public class TimerServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JsonObject data;
        private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        private readonly Dictionary<string, JsonObject> claims = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, int> stock = new Dictionary<string, int>();
        private readonly Random random = new Random();

        /// <summary>host:port, as the program's TimerUrl and LoginUrl take it.</summary>
        public string Host { get; }

        public TimerServer(string prefix)
        {
            data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();
            foreach (JsonObject cmpt in data["competitions"].AsArray())
                foreach (JsonObject work in cmpt["works"].AsArray())
                    foreach (JsonObject goods in work["goods"].AsArray())
                        foreach (JsonObject model in goods["models"].AsArray())
                            stock[Key(cmpt, Text(goods, "goods_id"), Text(model, "model"))] = (int)model["stock"];
            listener.Prefixes.Add(prefix);
            Host = new Uri(prefix).Authority;
        }

        /// <summary>Starts a server on a free loopback port.</summary>
        public static TimerServer StartOnFreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            TimerServer server = new TimerServer("http://127.0.0.1:" + port + "/");
            server.Start();
            return server;
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Dictionary<string, string> args = Parse(context.Request.Url.Query.TrimStart('?'));
                foreach (KeyValuePair<string, string> pair in Parse(body))
                {
                    args[pair.Key] = pair.Value;
                }
                JsonObject answer;
                lock (claims)
                {
                    answer = Answer(context.Request.Url.AbsolutePath, args, context.Request.Url.Authority);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>Form or query text: the program sends its values unencoded, or as %xx bytes.</summary>
        private static Dictionary<string, string> Parse(string text)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (string part in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                string key = eq < 0 ? part : part.Substring(0, eq);
                args[Uri.UnescapeDataString(key)] = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1));
            }
            return args;
        }

        private JsonObject Answer(string path, Dictionary<string, string> args, string authority)
        {
            string Arg(string name) => args.TryGetValue(name, out string value) ? value : "";
            JsonObject cmpt = Competitions().FirstOrDefault(c => Text(c, "cmptId") == Arg("cmptId"));
            switch (path)
            {
                case "/system/login":
                    JsonObject user = data["users"].AsArray().Cast<JsonObject>()
                        .FirstOrDefault(u => Text(u, "phone") == Arg("phone") && Text(u, "pwd") == Arg("pwd"));
                    return user == null ? new JsonObject { ["status"] = "1", ["msg"] = "用户名或密码错误" }
                        : Ok(new JsonObject { ["content"] = new JsonObject { ["orgId"] = Text(user, "orgId") } });
                case "/raceList/raceInfo.do":
                    return RaceInfo(Arg("orgId"), int.TryParse(Arg("end"), out int end) ? end : int.MaxValue);
                case "/bagwork/sendVerificationCd.do":
                    return VerificationCd(Arg("phone"), Arg("verificationCd"), Arg("autoLogin") == "1");
                case "/checkVersion.do":
                    return CheckVersion(Arg("v"), authority);
            }
            if (cmpt == null)
            {
                return Error("赛事不存在");
            }
            JsonObject work = cmpt["works"].AsArray().Cast<JsonObject>().FirstOrDefault(w => Text(w, "workId") == Arg("workId"));
            switch (path)
            {
                case "/bagwork/workList.do":
                    JsonArray works = new JsonArray();
                    foreach (JsonObject w in cmpt["works"].AsArray())
                    {
                        works.Add(new JsonObject { ["workId"] = Text(w, "workId"), ["workName"] = Text(w, "workName"), ["workChannel"] = Text(w, "workChannel") });
                    }
                    return Ok(new JsonObject { ["workList"] = works, ["isOpenESign"] = (bool)cmpt["isOpenESign"] });
                case "/bagwork/workInfo.do":
                    return work == null ? Error("工作项不存在") : WorkInfo(work);
                case "/getHierarchyEnrolls.do":
                    JsonObject copy = cmpt.DeepClone().AsObject();
                    foreach ((JsonObject person, JsonObject road, JsonObject team) in Persons(copy))
                    {
                        person["roadId"] = Text(road, "id");
                        person["teamId"] = team == null ? "" : Text(team, "id");
                    }
                    JsonNode roads = copy["roads"];
                    copy.Remove("roads");
                    return Ok(new JsonObject { ["roads"] = roads });
                case "/getPersonInfo.do":
                    return PersonInfo(cmpt, Arg("workId"), Arg("identityNo"), Arg("markNo"), Arg("nickId"));
                case "/bagwork/getEnrollWorkInfo.do":
                    return EnrollWorkInfo(cmpt, Arg("keyword"), Arg("isWhole") != "0");
                case "/bagwork/mergeEnrollClaim.do":
                    return Arg("delType") == "9" ? DeleteClaim(cmpt, Arg("workId"), Arg("enrollId")) : Claim(cmpt, work, args);
                case "/baggoods/existInfo.do":
                    string key = Key(cmpt, Arg("goodsId"), Arg("goodsModel"));
                    return stock.ContainsKey(key) ? Ok(new JsonObject { ["goods_now"] = stock[key] }) : Error("物品型号不存在");
                case "/statistics/getNotreceve.do":
                    JsonArray list = new JsonArray();
                    foreach (string markNo in Persons(cmpt).Where(p => !claims.ContainsKey(Key(cmpt, Arg("workId"), Text(p.Person, "enrollId"))))
                        .Select(p => Text(p.Person, "markNo")).Where(m => string.CompareOrdinal(m, Arg("startMarkNo")) > 0).OrderBy(m => m, StringComparer.Ordinal))
                    {
                        list.Add(new JsonObject { ["nick_id"] = markNo });
                    }
                    return Ok(new JsonObject { ["detailedlist"] = list });
                case "/getCmptScoreByMarkNo2Print.do":
                    JsonObject score = cmpt["scores"].AsArray().Cast<JsonObject>().FirstOrDefault(s => Text(s, "markNo") == Arg("markNo"));
                    return score == null ? Error("没有成绩")
                        : Ok(new JsonObject { ["scoreState_val"] = Text(score, "state"), ["raceScore_val"] = Text(score, "ms") });
            }
            return Error("未知的请求：" + path);
        }

        private JsonObject RaceInfo(string orgId, int end)
        {
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            JsonArray ongoing = new JsonArray(), notStarted = new JsonArray(), ended = new JsonArray();
            foreach (JsonObject cmpt in Competitions().Where(c => Text(c, "orgId") == orgId).OrderByDescending(c => Text(c, "cmptEndTime")))
            {
                JsonArray list = string.CompareOrdinal(Text(cmpt, "cmptBeginTime"), now) > 0 ? notStarted
                    : string.CompareOrdinal(Text(cmpt, "cmptEndTime"), now) < 0 ? ended : ongoing;
                if (list == ended && ended.Count >= end)
                {
                    continue;
                }
                list.Add(new JsonObject
                {
                    ["cmptId"] = Text(cmpt, "cmptId"), ["cmptName"] = Text(cmpt, "cmptName"),
                    ["cmptBeginTime"] = Text(cmpt, "cmptBeginTime"), ["cmptEndTime"] = Text(cmpt, "cmptEndTime"),
                    ["isOpenESign"] = (bool)cmpt["isOpenESign"]
                });
            }
            return Ok(new JsonObject { ["ongoingRaceList"] = ongoing, ["notStartedRaceList"] = notStarted, ["alreadyEndedRaceList"] = ended });
        }

        private JsonObject VerificationCd(string phone, string code, bool autoLogin)
        {
            JsonObject op = data["operators"].AsArray().Cast<JsonObject>().FirstOrDefault(o => Text(o, "phone") == phone);
            if (op == null)
            {
                return Error("该手机号不是工作人员");
            }
            if (!autoLogin)
            {
                codes[phone] = random.Next(100000, 1000000).ToString();
                return Ok(new JsonObject { ["verificationCd"] = codes[phone], ["bagUserId"] = Text(op, "bagUserId") });
            }
            if (!codes.TryGetValue(phone, out string issued) || issued != code)
            {
                return Error("验证码错误");
            }
            JsonObject cmpt = Competitions().First(c => Text(c, "cmptId") == Text(op, "cmptId"));
            return Ok(new JsonObject
            {
                ["cmptId"] = Text(cmpt, "cmptId"), ["cmptName"] = Text(cmpt, "cmptName"),
                ["cmptBeginTime"] = Text(cmpt, "cmptBeginTime"), ["cmptEndTime"] = Text(cmpt, "cmptEndTime")
            });
        }

        private JsonObject CheckVersion(string version, string authority)
        {
            JsonObject newest = data["version"].AsObject();
            bool hasNew = Version.TryParse(Text(newest, "version"), out Version server)
                && (!Version.TryParse(version, out Version client) || server > client);
            JsonObject answer = Ok(new JsonObject { ["hasNew"] = hasNew ? "1" : "0" });
            if (hasNew)
            {
                answer["content"] = new JsonObject { ["version"] = Text(newest, "version"), ["url"] = "http://" + authority + Text(newest, "url") };
            }
            return answer;
        }

        private static JsonObject WorkInfo(JsonObject work)
        {
            JsonArray goodsList = new JsonArray();
            foreach (JsonObject goods in work["goods"].AsArray())
            {
                JsonObject item = goods.DeepClone().AsObject();
                item.Remove("models");
                JsonArray models = new JsonArray();
                foreach (JsonObject model in goods["models"].AsArray())
                {
                    models.Add(new JsonObject { ["model"] = Text(model, "model") });
                }
                item["goods_model_list"] = models;
                goodsList.Add(item);
            }
            return Ok(new JsonObject { ["work_show"] = Text(work, "work_show"), ["cmpt_item_list"] = Text(work, "cmpt_item_list"), ["goodsList"] = goodsList });
        }

        private JsonObject PersonInfo(JsonObject cmpt, string workId, string identityNo, string deviceId, string markNo)
        {
            List<JsonObject> found = new List<JsonObject>();
            foreach ((JsonObject person, JsonObject road, JsonObject team) in Persons(cmpt))
            {
                if ((identityNo != "" && Text(person, "idCardNo") == identityNo) || (deviceId != "" && Text(person, "deviceId") == deviceId)
                    || (markNo != "" && Text(person, "markNo") == markNo))
                {
                    JsonObject answer = person.DeepClone().AsObject();
                    answer["road"] = Text(road, "name");
                    answer["roadId"] = Text(road, "id");
                    answer["teamId"] = team == null ? "" : Text(team, "id");
                    answer["teamName"] = team == null ? "" : Text(team, "name");
                    answer["idCard"] = Text(person, "idCardNo");
                    answer["phoneNo"] = Text(person, "mobileNum");
                    answer["sex"] = Text(person, "gender");
                    answer["isCliam"] = claims.ContainsKey(Key(cmpt, workId, Text(person, "enrollId"))) ? "0" : "1";
                    found.Add(answer);
                }
            }
            if (found.Count == 0)
            {
                return Error("没有找到该参赛者");
            }
            if (found.Count == 1)
            {
                return Ok(new JsonObject { ["person"] = found[0] });
            }
            return Ok(new JsonObject { ["person"] = new JsonArray(found.ToArray()), ["personCount"] = found.Count });
        }

        /// <summary>isWhole: every work of the competition; else only the works claimed.</summary>
        private JsonObject EnrollWorkInfo(JsonObject cmpt, string keyword, bool isWhole)
        {
            JsonArray enrollList = new JsonArray();
            foreach ((JsonObject person, JsonObject road, JsonObject team) in Persons(cmpt))
            {
                if (keyword != Text(person, "markNo") && keyword != Text(person, "mobileNum") && keyword != Text(person, "idCardNo"))
                {
                    continue;
                }
                JsonArray workList = new JsonArray();
                foreach (JsonObject work in cmpt["works"].AsArray())
                {
                    claims.TryGetValue(Key(cmpt, Text(work, "workId"), Text(person, "enrollId")), out JsonObject claim);
                    if (claim == null && !isWhole)
                    {
                        continue;
                    }
                    JsonObject item = claim == null ? new JsonObject { ["isClaim"] = "1", ["isRepresent"] = "0" } : claim.DeepClone().AsObject();
                    item["workId"] = Text(work, "workId");
                    item["workName"] = Text(work, "workName");
                    workList.Add(item);
                }
                enrollList.Add(new JsonObject
                {
                    ["enrollId"] = Text(person, "enrollId"), ["name"] = Text(person, "name"), ["markNo"] = Text(person, "markNo"),
                    ["itemName"] = Text(road, "name"), ["workList"] = workList
                });
            }
            return Ok(new JsonObject { ["enrollList"] = enrollList });
        }

        private JsonObject Claim(JsonObject cmpt, JsonObject work, Dictionary<string, string> args)
        {
            string enrollId = args.GetValueOrDefault("enrollId", "");
            if (work == null || !Persons(cmpt).Any(p => Text(p.Person, "enrollId") == enrollId))
            {
                return Error("参赛者或工作项不存在");
            }
            JsonArray goodsListStatus = new JsonArray();
            foreach (JsonObject goods in JsonNode.Parse(args.GetValueOrDefault("goodsList", "[]")).AsArray())
            {
                string key = Key(cmpt, Text(goods, "goods_id"), Text(goods, "goods_model"));
                string status = "0";
                if (Text(goods, "goods_model") != "")
                {
                    if (stock.GetValueOrDefault(key) > 0)
                        stock[key]--;
                    else
                        status = "1";
                }
                goodsListStatus.Add(new JsonObject { ["goods_id"] = Text(goods, "goods_id"), ["status"] = status });
            }
            JsonObject op = data["operators"].AsArray().Cast<JsonObject>().FirstOrDefault(o => Text(o, "bagUserId") == args.GetValueOrDefault("bagUserid"));
            claims[Key(cmpt, Text(work, "workId"), enrollId)] = new JsonObject
            {
                ["isClaim"] = "0", ["claimTime"] = args.GetValueOrDefault("claim_time", ""),
                ["operatorName"] = op == null ? args.GetValueOrDefault("bagUserid", "") : Text(op, "name"),
                ["operatorChannel"] = args.GetValueOrDefault("workChannel", ""), ["operatorRemark"] = args.GetValueOrDefault("remark", ""),
                ["isRepresent"] = args.GetValueOrDefault("isRepresent", "0"), ["remarkRepresent"] = args.GetValueOrDefault("claim_remarkRepresent", "")
            };
            return Ok(new JsonObject { ["goodsListStatus"] = goodsListStatus });
        }

        private JsonObject DeleteClaim(JsonObject cmpt, string workId, string enrollId)
        {
            return claims.Remove(Key(cmpt, workId, enrollId)) ? Ok(new JsonObject())
                : new JsonObject { ["status"] = "-9", ["message"] = "没有领取记录" };
        }

        private IEnumerable<JsonObject> Competitions()
        {
            return data["competitions"].AsArray().Cast<JsonObject>();
        }

        /// <summary>Every person of a competition, with the road and the team (or null) it stands in.</summary>
        private static IEnumerable<(JsonObject Person, JsonObject Road, JsonObject Team)> Persons(JsonObject cmpt)
        {
            foreach (JsonObject road in cmpt["roads"].AsArray())
            {
                foreach (JsonObject team in (road["teams"]?.AsArray() ?? new JsonArray()).Cast<JsonObject>())
                    foreach (JsonObject person in team["persons"].AsArray())
                        yield return (person, road, team);
                foreach (JsonObject person in (road["persons"]?.AsArray() ?? new JsonArray()).Cast<JsonObject>())
                    yield return (person, road, null);
            }
        }

        /// <summary>A competition's claim (work, enrollId) or stock (goods, model) key.</summary>
        private static string Key(JsonObject cmpt, string first, string second)
        {
            return Text(cmpt, "cmptId") + "|" + first + "|" + second;
        }

        private static string Text(JsonObject node, string name)
        {
            return node[name]?.ToString() ?? "";
        }

        private static JsonObject Ok(JsonObject answer)
        {
            answer["status"] = "0";
            return answer;
        }

        private static JsonObject Error(string message)
        {
            return new JsonObject { ["status"] = "1", ["message"] = message };
        }
    }
}
