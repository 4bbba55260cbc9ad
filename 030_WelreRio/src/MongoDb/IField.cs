using System.Security;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using MongoDB.Driver.Linq;
using NodeConfigNode;

namespace WelreRio.MongoDb
{
}
