using ai_library;
using Xunit;

namespace ai_library.Tests
{
    public class MessageTests
    {
        private static string Received(IEntity receiver, IEntity sender, MessageTypes type)
        {
            return "IdleState: OnMessage:  Agent: " + receiver.ID + " Received message from: " + sender.ID + " Message: " + type;
        }

        [Fact]
        public void DelayedMessagesArriveInTimeOrderOnceTheirTimeHasPassed()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var b = scene.Agent(1, 0);
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Action_2, 2f));
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Action, 1f));

            MessageDispatcher.Instance.Update(0.5f);
            Assert.DoesNotContain(Received(b, a, MessageTypes.Action), scene.Log);

            MessageDispatcher.Instance.Update(0.6f);
            Assert.Contains(Received(b, a, MessageTypes.Action), scene.Log);
            Assert.DoesNotContain(Received(b, a, MessageTypes.Action_2), scene.Log);

            MessageDispatcher.Instance.Update(1f);
            Assert.Contains(Received(b, a, MessageTypes.Action_2), scene.Log);
        }

        [Fact]
        public void MessageWithNoDelayArrivesAtOnce()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var b = scene.Agent(1, 0);
            MessageDispatcher.Instance.SendMessage(new Message(a.ID, b.ID, MessageTypes.Default));
            Assert.Contains(Received(b, a, MessageTypes.Default), scene.Log);
        }

        [Fact]
        public void UnregisteredReceiverOrSenderIsRefused()
        {
            using var scene = new Scene();
            var a = scene.Agent(0, 0);
            var unregistered = EntityFactory.Get(EntityTypes.Agent, Scene.At(1, 0));
            var e = Assert.Throws<MessageDispatcherException>(() =>
                MessageDispatcher.Instance.SendMessage(new Message(a.ID, unregistered.ID, MessageTypes.Default, 1f)));
            Assert.StartsWith("Receiver", e.Message);
            e = Assert.Throws<MessageDispatcherException>(() =>
                MessageDispatcher.Instance.SendMessage(new Message(unregistered.ID, a.ID, MessageTypes.Default, 1f)));
            Assert.StartsWith("Sender", e.Message);
        }
    }
}
